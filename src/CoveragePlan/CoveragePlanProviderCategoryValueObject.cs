/*
 * Holds a coverage plan's provider category as an id and name pair, built only through Create and
 * compared by value on both fields, so the same id with a different name is a different value.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.CoveragePlan;

public class CoveragePlanProviderCategoryValueObject : ValueObject
{
    public Guid ProviderCategoryId { get; internal set; }
    public string ProviderCategoryName { get; internal set; }

    private CoveragePlanProviderCategoryValueObject()
    { }

    public static CoveragePlanProviderCategoryValueObject Create(Guid providerCategoryId, string providerCategoryName)
    {
        return new CoveragePlanProviderCategoryValueObject
        {
            ProviderCategoryId = providerCategoryId,
            ProviderCategoryName = providerCategoryName
        };
    }

    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return ProviderCategoryId;
        yield return ProviderCategoryName;
    }
}
