/*
 * Value object pairing a country id with its name, built only through Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.State;

public sealed class StateCountryValueObject : ValueObject
{
    public Guid CountryId { get; internal set; }

    public string? CountryName { get; internal set; }
    private StateCountryValueObject() { }

    public static StateCountryValueObject Create(Guid countryId, string? countryName)
    {
        return new StateCountryValueObject
        {
            CountryId = countryId,
            CountryName = countryName
        };
    }

    /// <summary>
    /// Equality compares both CountryId and CountryName, so the same id with a different name
    /// counts as a different value.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return CountryId;
        yield return CountryName;
    }
}
