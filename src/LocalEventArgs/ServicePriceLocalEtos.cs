/*
 * Payloads for a service price's creation, update and deletion. Each carries only the nullable
 * tenant id, the price's id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class ServicePriceCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServicePriceId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ServicePriceUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServicePriceId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ServicePriceDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServicePriceId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
