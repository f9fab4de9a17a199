/*
 * Holds one service group's pricing terms within a coverage plan price list: an increase flag and
 * three decimal values, each rounded to five decimal places. Create routes the decimals through
 * setters so that rounding always applies, and equality compares all five values.
 */
using Melteria.Masterdata.Args.CoveragePlan;
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.CoveragePlan;

public class CoveragePlanPriceListServiceGroupValueObject : ValueObject
{
    public Guid ServiceGroupId { get; internal set; }
    public bool IsIncrease { get; internal set; }
    public decimal Percentage { get; private set; }
    public decimal CoveragePercentage { get; private set; }
    public decimal FixedPrice { get; private set; }

    private CoveragePlanPriceListServiceGroupValueObject()
    { }

    public static CoveragePlanPriceListServiceGroupValueObject Create(
        CreateUpdateCoveragePlanPriceListServiceGroupValueObjectArgs args)
    {
        var valueObject = new CoveragePlanPriceListServiceGroupValueObject
        {
            ServiceGroupId = args.ServiceGroupId,
            IsIncrease = args.IsIncrease
        };

        valueObject.SetCoveragePercentage(args.CoveragePercentage);
        valueObject.SetPercentage(args.Percentage);
        valueObject.SetFixedPrice(args.FixedPrice);

        return valueObject;
    }

    /// <summary>
    /// Math.Round on decimals defaults to banker's rounding, so 1.234565 becomes 1.23456 and
    /// 1.234575 becomes 1.23458.
    /// </summary>
    private void SetPercentage(decimal value)
    {
        Percentage = Math.Round(value, 5);
    }

    /// <summary>
    /// This is the only public setter, so the coverage percentage can change after creation and is
    /// still rounded to five places.
    /// </summary>
    public void SetCoveragePercentage(decimal value)
    {
        CoveragePercentage = Math.Round(value, 5);
    }

    private void SetFixedPrice(decimal value)
    {
        FixedPrice = Math.Round(value, 5);
    }

    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return ServiceGroupId;
        yield return Percentage;
        yield return CoveragePercentage;
        yield return IsIncrease;
        yield return FixedPrice;
    }
}
