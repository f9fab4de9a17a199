/*
 * Argument shapes for the services priced under a coverage plan. A create carries copies of the
 * plan and the service, and optionally a main price list. It also carries the row's flags, prices,
 * percentages, deposit and reporting time. An update carries the same flags and amounts but none
 * of the copies.
 */
using System;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.CoveragePlanService;

public class CreateCoveragePlanServiceArgs
{
    public Guid Id { get; set; }
    /// <summary>
    /// Both copies are declared non-nullable, unlike MainPriceList, which a row may leave out.
    /// </summary>
    public CreateUpdateCoveragePlanValueObjectArgs CoveragePlan { get; set; }
    public CreateUpdateCoveragePlanServiceValueObjectArgs Service { get; set; }
    public CoveragePlanMainPriceListValueObjectArgs? MainPriceList { get; set; }
    public string? ProviderServiceCode { get; set; }
    public bool LockSynchronization { get; set; }
    /// <summary>
    /// Taxable, Discountable, PreAuthorization and Refundable appear both here and on the service
    /// copy. Each set is passed separately, so the row's values can differ from the service's.
    /// </summary>
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public decimal ServicePrice { get; set; }
    public decimal InsuranceCoveragePercentage { get; set; }
    public decimal PatientPercentage { get; set; }
    public decimal RefundablePercentage { get; set; }
    public decimal PatientPrice { get; set; }
    public decimal InsuranceCoveragePrice { get; set; }
    public decimal Deposit { get; set; }
    public decimal DefaultReportingTime { get; set; }
}

/// <summary>Names match the entity's: the audit entries read both by name.</summary>
public class UpdateCoveragePlanServiceArgs
{
    public string? ProviderServiceCode { get; set; }
    /// <summary>
    /// Apart from ProviderServiceCode, every member is a non-nullable value. An update therefore
    /// always carries all flags and amounts: one left unset arrives as false or 0, with no way to
    /// mark it absent.
    /// </summary>
    public bool LockSynchronization { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public decimal ServicePrice { get; set; }
    public decimal InsuranceCoveragePercentage { get; set; }
    public decimal PatientPercentage { get; set; }
    public decimal InsuranceCoveragePrice { get; set; }
    public decimal PatientPrice { get; set; }
    public decimal RefundablePercentage { get; set; }
    public decimal Deposit { get; set; }
    public decimal DefaultReportingTime { get; set; }
}

/// <summary>
/// The price-list copy a plan service row may carry: identity, code and name, with its increase
/// flag and two percentages.
/// </summary>
public class CoveragePlanMainPriceListValueObjectArgs
{
    public Guid Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public bool IsIncrease { get; set; }
    public decimal Percentage { get; set; }
    public decimal CoveragePercentage { get; set; }
}

/// <summary>The plan copy held by a plan's service rows.</summary>
public class CreateUpdateCoveragePlanValueObjectArgs
{
    public Guid Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    /// <summary>
    /// The plan carries its own LockSynchronization flag, besides the one on each service row.
    /// </summary>
    public bool LockSynchronization { get; set; }
}

/// <summary>The service copy held by a plan's service rows; ServiceId becomes the copy's Id.</summary>
public class CreateUpdateCoveragePlanServiceValueObjectArgs
{
    public Guid ServiceId { get; set; }
    public string? HISCode { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public ServiceTypeEnum ServiceType { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public Guid ServiceGroupId { get; set; }
    public string? ServiceGroupName { get; set; }
    public decimal DefaultReportingTime { get; set; }
    public bool RequireLTRT { get; set; }
}
