/*
 * Holds a tenant-scoped, fully audited price record with an activity flag, an optional
 * cross-tenant id, an amount and a price type; Create is the only public way to build one.
 */
using System;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Args.ServicePrice;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.ServicePrice;

public class ServicePriceEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public bool IsActive { get; internal set; }
    public Guid? CrossTenantId { get; internal set; }
    public decimal Price { get; internal set; }
    public ServicePriceTypeEnum Type { get; internal set; }

    private ServicePriceEntity(Guid id) : base(id)
    {
    }

    public static ServicePriceEntity Create(CreateServicePriceArgs args)
    {
        // TenantId is not among the values copied from args.
        return new ServicePriceEntity(args.Id)
        {
            IsActive = args.IsActive,
            CrossTenantId = args.CrossTenantId,
            Price = args.Price,
            Type = args.Type
        };
    }
}
