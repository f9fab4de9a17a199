/*
 * Carries the values for creating a service price, namely its active flag, an optional
 * cross-tenant id, the amount and its price type, together with the matching all-nullable set used
 * to change a price.
 */
using System;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.ServicePrice;

public class CreateServicePriceArgs
{
    public Guid Id { get; set; }
    public bool IsActive { get; set; }
    public Guid? CrossTenantId { get; set; }
    public decimal Price { get; set; }
    public ServicePriceTypeEnum Type { get; set; }
}

/// <summary>A null member leaves the stored value as it is.</summary>
public class UpdateServicePriceArgs
{
    public bool? IsActive { get; set; }
    public Guid? CrossTenantId { get; set; }
    public decimal? Price { get; set; }
    public ServicePriceTypeEnum? Type { get; set; }
}
