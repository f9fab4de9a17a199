/*
 * Payloads for changes to a main price list's services, plus one audit entry type. Add carries a
 * full snapshot of the service. Remove carries only ids. Update carries the three amounts. Upload
 * carries just the list id. Raise and discount each carry one percentage for the whole list. The
 * audit entry repeats the service's identity with nullable before/after amounts.
 */
using System;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs.MainPriceListService;

/// <summary>
/// The service's code, names, prices, type, group and flags are copied in, so a handler needs no
/// service lookup.
/// </summary>
public class MainPriceListServiceAddedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public Guid ServiceId { get; set; }
    public string? ServiceCode { get; set; }
    public string? ServiceHISCode { get; set; }
    public string? ServiceName { get; set; }
    public decimal ServicePrice { get; set; }
    public decimal ServiceReferencePrice { get; set; }
    public ServiceTypeEnum ServiceType { get; set; }
    public Guid ServiceGroupId { get; set; }
    public string? ServiceGroupName { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// Only the list and service ids are sent; no service details.
/// </summary>
public class MainPriceListServiceRemovedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public Guid ServiceId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// Carries price, deposit and reference price together, even when only one of them changed.
/// </summary>
public class MainPriceListServiceUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public Guid ServiceId { get; set; }
    public decimal ServicePrice { get; set; }
    public decimal Deposit { get; set; }
    public decimal ReferencePrice { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// Names no services, only the list they were uploaded into.
/// </summary>
public class MainPriceListServicesUploadedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// One RaisePercentage applies to the whole list, not to a single service.
/// </summary>
public class MainPriceListRaiseAppliedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public decimal RaisePercentage { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// One DiscountPercentage applies to the whole list, not to a single service.
/// </summary>
public class MainPriceListDiscountAppliedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public decimal DiscountPercentage { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// One audit entry of a price list; values that do not apply to the action stay null.
/// </summary>
public class MainPriceListServiceActionDoneEto
{
    /// <summary>
    /// Unlike the coverage-plan entry, CreatorName and ActionDescription here are non-nullable
    /// strings.
    /// </summary>
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    /// <summary>
    /// Action is the price-list-specific kind, and LogType is the generic one.
    /// </summary>
    public MainPriceListLogActionEnum Action { get; set; }
    public Guid CreatorId { get; set; }
    public string CreatorName { get; set; }
    public DateTime CreationTime { get; set; }
    public Guid? ServiceId { get; set; }
    public string? ServiceCode { get; set; }
    public string? ServiceName { get; set; }
    public string? ServiceHISCode { get; set; }
    /// <summary>
    /// RaiseRaisePercentage and DiscountPersentage are nullable decimals, so an entry for another
    /// action can omit them.
    /// </summary>
    public decimal? RaisePercentage { get; set; }
    public decimal? DiscountPersentage { get; set; }
    /// <summary>
    /// Three Old/Updated pairs, for price, deposit and reference price, give the before and after
    /// amounts.
    /// </summary>
    public decimal? ServiceOldPrice { get; set; }
    public decimal? ServiceUpdatedPrice { get; set; }
    public decimal? ServiceOldDeposit { get; set; }
    public decimal? ServiceUpdatedDeposit { get; set; }
    public decimal? ServiceOldReferencePrice { get; set; }
    public decimal? ServiceUpdatedReferencePrice { get; set; }
    public string ActionDescription { get; set; }
    public LogTypeEnum LogType { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
