using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Region;

/// <summary>
/// Represents Value Object RegionCountryValueObject corresponding to <see cref="RegionEntity"/> entity
/// </summary>
public sealed class RegionCountryValueObject : ValueObject
{
    /// <summary>
    /// Represents Object Id corresponding to <see cref="RegionCountryValueObject"/> 
    /// </summary>
    public Guid CountryId
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents object name corresponding to record with <see cref="RegionCountryValueObject.CountryId"/>
    /// </summary>
    public string CountryName
    {
        get;
        internal set;
    }

    private RegionCountryValueObject() { }

    /// <summary>
    /// Creates new instance of Value Object <see cref="RegionCountryValueObject"/>
    /// </summary>
    /// <param name="countryId">Id of <see cref="RegionCountryValueObject"/></param>
    /// <param name="countryName">Value of <see cref="RegionCountryValueObject.CountryName"/></param>
    /// <returns>New instance of <see cref="RegionCountryValueObject"/></returns>
    public static RegionCountryValueObject Create(Guid countryId, string countryName)
    {
        // Built only through Create; the private constructor exists for the persistence layer to
        // materialize rows.
        var valueobject = new RegionCountryValueObject
        {
            CountryId = countryId,
            CountryName = countryName,
        };
        return valueobject;
    }

    /// <summary>
    /// Id and name both take part in equality, so a renamed country yields a value that differs
    /// from the stored one.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return CountryId;
        yield return CountryName;
    }
}
