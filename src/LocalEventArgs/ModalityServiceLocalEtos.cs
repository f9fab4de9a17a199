/*
 * Payloads for a modality service's creation, update and deletion, plus a bulk upload. Each
 * carries the nullable tenant id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class ModalityServiceCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ModalityServiceId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ModalityServiceUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ModalityServiceId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ModalityServiceDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ModalityServiceId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// An upload carries the modality id, not the ids of the services uploaded.
/// </summary>
public class ModalityServicesUploadedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ModalityId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
