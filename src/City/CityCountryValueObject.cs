/*
 * Holds a city's country as an id and name pair, settable only inside its assembly and compared by
 * value through the ABP ValueObject base.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.City;

public sealed class CityCountryValueObject : ValueObject
{
    public Guid CountryId { get; internal set; }
    public string? CountryName { get; internal set; }

    private CityCountryValueObject()
    { }

    public static CityCountryValueObject Create(Guid countryId, string? countryName)
    {
        return new CityCountryValueObject
        {
            CountryId = countryId,
            CountryName = countryName,
        };
    }

    /// <summary>
    /// Equality compares these two values in this order, so the same country id with a different
    /// name is a different value.
    /// </summary>
    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return CountryId;
        yield return CountryName;
    }
}
