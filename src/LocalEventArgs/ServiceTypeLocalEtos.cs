/*
 * Payloads for a service type's creation, update and deletion. Create and update repeat its code
 * and name, and delete carries only the id. All three carry the nullable tenant id and the acting
 * user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class ServiceTypeCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceTypeId { get; set; }
    public string ServiceTypeCode { get; set; }
    public string ServiceTypeName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ServiceTypeUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceTypeId { get; set; }
    public string ServiceTypeCode { get; set; }
    public string ServiceTypeName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ServiceTypeDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceTypeId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
