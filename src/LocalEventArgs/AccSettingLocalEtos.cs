/*
 * Three event payloads for an acc setting's creation, update and deletion. Each carries only the
 * nullable tenant id, the setting's id and the acting user as a CustomCurrentUser.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class AccSettingCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid AccSettingId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class AccSettingUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid AccSettingId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class AccSettingDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid AccSettingId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
