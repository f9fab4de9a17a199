/*
 * Holds a price list's id, code and name as one value, built through Create, and compares
 * instances by the three values GetAtomicValues yields.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Branch;

public class BranchPriceListValueObject : ValueObject
{
    public Guid PriceListId { get; internal set; }
    public string PriceListCode { get; internal set; } = null!;
    public string PriceListName { get; internal set; } = null!;

    private BranchPriceListValueObject() { }

    public static BranchPriceListValueObject Create(Guid priceListId, string priceListCode, string priceListName)
    {
        return new BranchPriceListValueObject
        {
            PriceListId = priceListId,
            PriceListCode = priceListCode,
            PriceListName = priceListName
        };
    }

    /// <summary>
    /// Two instances count as equal only when all yielded values match. A property left out of this
    /// list would be ignored in comparisons.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return PriceListId;
        yield return PriceListCode;
        yield return PriceListName;
    }
}
