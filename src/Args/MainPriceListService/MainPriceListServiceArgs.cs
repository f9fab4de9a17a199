/*
 * Argument shapes for a service's row in a main price list. Creating a row takes the price,
 * reference price and deposit, with copies of the list and the service. A service's later data is
 * sent through the update shape, which inherits every copy field. The filter selects rows by list.
 */
using System;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.MainPriceListService;

public class CreateMainPriceListServiceArgs
{
    public Guid Id { get; set; }
    public decimal ServicePrice { get; set; }
    public decimal ServiceReferencePrice { get; set; }
    public decimal Deposit { get; set; }
    public CreateMainPriceListValueObjectArgs MainPriceList { get; set; }
    public CreateServiceValueObjectArgs Service { get; set; }
}

public class CreateMainPriceListValueObjectArgs
{
    public Guid Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public bool ActiveStatus { get; set; }
}

public class CreateServiceValueObjectArgs
{
    /// <summary>
    /// The service's own id; the update shape matches the rows to refresh on it.
    /// </summary>
    public Guid Id { get; set; }
    public string? HISCode { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public ServiceTypeEnum ServiceType { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public Guid ServiceGroupId { get; set; }
    public string? ServiceGroupName { get; set; }
    public bool RequiredPerformaingPhyscian { get; set; }
    public decimal DefaultReportingTime { get; set; }
    public bool RequireLTRT { get; set; }
    public string? SecondaryLanguageName { get; set; }
}

/// <summary>
/// A service's new data; every price-list row holding the service with this Id takes it as its copy.
/// </summary>
public class UpdateServiceValueObjectArgs : CreateServiceValueObjectArgs
{
}

public class MainPriceListServiceCreateFilteredQueryArgs
{
    /// <summary>
    /// Non-nullable, so a filter built without it carries Guid.Empty rather than no list id.
    /// </summary>
    public Guid MainPriceListId { get; set; }
}
