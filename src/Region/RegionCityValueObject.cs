using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Region;

/// <summary>
/// Represents Value Object <see cref="RegionCityValueObject"/> corresponding to <see cref="RegionEntity"/> entity
/// </summary>
public sealed class RegionCityValueObject : ValueObject
{
    /// <summary>
    /// Represents Object Id corresponding to <see cref="RegionCityValueObject"/> 
    /// </summary>
    public Guid CityId
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents object name corresponding to record with <see cref="RegionCityValueObject.CityId"/>
    /// </summary>
    public string CityName
    {
        get;
        internal set;
    }

    private RegionCityValueObject() { }

    /// <summary>
    /// Creates new instance of Value Object <see cref="RegionCityValueObject"/>
    /// </summary>
    /// <param name="cityId">Id of <see cref="RegionCityValueObject"/></param>
    /// <param name="cityName">Value of <see cref="RegionCityValueObject.CityName"/></param>
    /// <returns>New instance of <see cref="RegionCityValueObject"/></returns>
    public static RegionCityValueObject Create(Guid cityId, string cityName)
    {
        // Properties have internal setters, so Create is the only way outside the assembly to
        // build a valid instance.
        var valueobject = new RegionCityValueObject
        {
            CityId = cityId,
            CityName = cityName,
        };
        return valueobject;
    }

    /// <summary>
    /// Equality compares both id and name, so the same city with a different cached name counts as
    /// a different value.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return CityId;
        yield return CityName;
    }
}
