/*
 * Payloads for a service group's creation, update and deletion. Create and update repeat its code
 * and name, and delete carries only the id. All three carry the nullable tenant id and the acting
 * user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class ServiceGroupCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceGroupId { get; set; }
    public string ServiceGroupCode { get; set; }
    public string ServiceGroupName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ServiceGroupUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceGroupId { get; set; }
    public string ServiceGroupCode { get; set; }
    public string ServiceGroupName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ServiceGroupDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceGroupId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
