/*
 * Builds the price-list part of a coverage plan from an args object. Both percentages pass through
 * setters that round to five decimal places, and those setters stay public so later changes are
 * rounded the same way. Only Id, Code and Name are yielded for value comparison.
 */
using Melteria.Masterdata.Args.CoveragePlanService;
using Melteria.Masterdata.Shared;
using System;
using System.Collections.Generic;

namespace Melteria.Masterdata.CoveragePlanService;

public class CoveragePlanMainPriceListValueObject : SharedMainPriceListValueObject
{
    public decimal Percentage { get; private set; }
    public decimal CoveragePercentage { get; private set; }
    public bool IsIncrease { get; private set; }

    private CoveragePlanMainPriceListValueObject() { }

    public static CoveragePlanMainPriceListValueObject Create(CoveragePlanMainPriceListValueObjectArgs args)
    {
        var result = new CoveragePlanMainPriceListValueObject
        {
            Id = args.Id,
            Code = args.Code,
            Name = args.Name,
            IsIncrease = args.IsIncrease,
        };

        // Percentages are set through the setters rather than the initializer so the rounding
        // applies. For example, 12.3456789 becomes 12.34568, and a midpoint such as 0.123465 goes
        // to the even digit, 0.12346.
        result.SetCoveragePercentage(args.CoveragePercentage);

        result.SetPercentage(args.Percentage);

        return result;
    }

    public void SetPercentage(decimal value)
    {
        Percentage = Math.Round(value, 5);
    }
    public void SetCoveragePercentage(decimal value)
    {
        CoveragePercentage = Math.Round(value, 5);
    }

    /// <summary>
    /// Percentage, CoveragePercentage and IsIncrease are left out, so instances differing only in
    /// those compare as equal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Id;
        yield return Code;
        yield return Name;
    }
}
