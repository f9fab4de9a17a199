/*
 * Holds one service's pricing and coverage terms under a coverage plan for a tenant, built through
 * Create from an args object. Create copies the flags and nested value objects in an initializer.
 * It then passes every price, percentage, deposit and reporting-time figure through its own
 * setter, and each setter rounds to five decimal places. The setters are public, so later changes
 * go through the same rounding. Each figure is stored as given after rounding, and none is derived
 * from another.
 */
using Melteria.Masterdata.Args.CoveragePlanService;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Data;
namespace Melteria.Masterdata.CoveragePlanService;

public class CoveragePlanServiceEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties
{
    public Guid? TenantId { get; internal set; }
    public string ProviderServiceCode { get; internal set; }
    public decimal InsuranceCoveragePercentage { get; private set; }
    public decimal PatientPercentage { get; private set; }
    public decimal ServicePrice { get; private set; }
    public decimal InsuranceCoveragePrice { get; private set; }
    public decimal PatientPrice { get; private set; }
    public decimal Deposit { get; private set; }
    public CoveragePlanValueObject CoveragePlan { get; internal set; }
    public CoveragePlanServiceValueObject Service { get; internal set; }
    public CoveragePlanMainPriceListValueObject MainPriceList { get; internal set; }
    public bool LockSynchronization { get; internal set; }
    public bool Taxable { get; internal set; }
    public bool Discountable { get; internal set; }
    public bool PreAuthorization { get; internal set; }
    public bool Refundable { get; internal set; }
    /// <summary>
    /// Create always overwrites this through SetRefundablePercentage, so the default of 100 matters
    /// only for instances not built through Create.
    /// </summary>
    public decimal RefundablePercentage { get; private set; } = 100;
    public decimal DefaultReportingTime { get; private set; }
    public bool PriceEditedManually { get; internal set; }

    private CoveragePlanServiceEntity(Guid id) : base(id) { }
    public static CoveragePlanServiceEntity Create(CreateCoveragePlanServiceArgs args)
    {
        var result = new CoveragePlanServiceEntity(args.Id)
        {
            CoveragePlan = CoveragePlanValueObject.Create(args.CoveragePlan),
            MainPriceList = args.MainPriceList == null ? null : CoveragePlanMainPriceListValueObject.Create(args.MainPriceList),
            Service = CoveragePlanServiceValueObject.Create(args.Service),
            Taxable = args.Taxable,
            Discountable = args.Discountable,
            PreAuthorization = args.PreAuthorization,
            Refundable = args.Refundable,
            CreationTime = DateTime.UtcNow,
            LockSynchronization = args.LockSynchronization,
            ProviderServiceCode = args.ProviderServiceCode,
        };

        // The figures are set after the initializer so each is rounded. Their order among
        // themselves does not matter, because no setter reads another field.
        result.SetServicePrice(args.ServicePrice);
        result.SetInsuranceCoveragePercentage(args.InsuranceCoveragePercentage);
        result.SetPatientPercentage(args.PatientPercentage);
        result.SetRefundablePercentage(args.RefundablePercentage);
        result.SetPatientPrice(args.PatientPrice);
        result.SetInsuranceCoveragePrice(args.InsuranceCoveragePrice);
        result.SetDeposit(args.Deposit);
        result.SetDefaultReportingTime(args.DefaultReportingTime);

        return result;
    }

    public void SetServicePrice(decimal value)
    {
        // Math.Round with its default midpoint rule rounds halves to even. For example, 10.123455
        // becomes 10.12346, while 10.123445 becomes 10.12344.
        ServicePrice = Math.Round(value, 5);
    }
    public void SetPatientPrice(decimal value)
    {
        PatientPrice = Math.Round(value, 5);
    }
    public void SetInsuranceCoveragePrice(decimal value)
    {
        InsuranceCoveragePrice = Math.Round(value, 5);
    }
    public void SetInsuranceCoveragePercentage(decimal value)
    {
        InsuranceCoveragePercentage = Math.Round(value, 5);
    }
    public void SetPatientPercentage(decimal value)
    {
        PatientPercentage = Math.Round(value, 5);
    }
    public void SetRefundablePercentage(decimal value)
    {
        RefundablePercentage = Math.Round(value, 5);
    }
    public void SetDefaultReportingTime(decimal value)
    {
        // DefaultReportingTime is a decimal and gets the same five-place rounding as the money
        // fields.
        DefaultReportingTime = Math.Round(value, 5);
    }
    public void SetDeposit(decimal value)
    {
        Deposit = Math.Round(value, 5);
    }

    /// <summary>
    /// Stores the value as given, including null, with no rounding or checks.
    /// </summary>
    public void SetproviderServiceCode(string value) 
    {
       ProviderServiceCode = value;
    }
}
