/*
 * Payloads for a modality's creation, update and deletion. Each carries only the nullable tenant
 * id, the modality's id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class ModalityCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ModalityId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ModalityUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ModalityId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ModalityDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ModalityId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
