using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Region;

/// <summary>
/// Represents Region entity <see cref="RegionEntity"/>
/// </summary>
public class RegionEntity : FullAuditedEntity<Guid>, IMultiTenant
{
    /// <summary>
    /// Represents tenant entity in Saas application
    /// </summary>
    public Guid? TenantId
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents Name of the <see cref="RegionEntity"/>
    /// </summary>
    public string RegionName
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents value object of city corresponding to the <see cref="RegionEntity"/>
    /// </summary>
    public RegionCityValueObject City
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents value object of country corresponding to the <see cref="RegionEntity"/>
    /// </summary>
    public RegionCountryValueObject Country
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents value object of state corresponding to the <see cref="RegionEntity"/>
    /// </summary>
    public RegionStateValueObject State
    {
        get;
        internal set;
    }

    /// <summary>
    /// Parameterless constructor kept private for Entity Framework Core materialization.
    /// </summary>
    private RegionEntity()
    {

    }
    private RegionEntity(Guid id) : base(id)
    {

    }

    /// <summary>
    /// Creates new instance of <see cref="RegionEntity"/>
    /// </summary>
    /// <param name="id">Id of new instance</param>
    /// <param name="regionName">Region name of new instance Region</param>
    /// <param name="cityId">Id of value object <see cref="RegionCityValueObject"/>corresponding to new instance Region</param>
    /// <param name="cityName">Name of value object <see cref="RegionCityValueObject"/>corresponding to new instance Region</param>
    /// <param name="stateId">Id of value object <see cref="RegionStateValueObject"/>corresponding to new instance Region</param>
    /// <param name="stateName">Name of value object <see cref="RegionStateValueObject"/>corresponding to new instance Region</param>
    /// <param name="countryId">Id of value object <see cref="RegionCountryValueObject"/>corresponding to new instance Region</param>
    /// <param name="countryName">Name of value object <see cref="RegionCountryValueObject"/>corresponding to new instance Region</param>
    /// <returns>New instance of <see cref="RegionEntity"/></returns>
    public static RegionEntity Create(Guid id, string regionName, Guid cityId, string cityName, Guid stateId, string stateName, Guid countryId, string countryName)
    {
        // Id is passed to the base constructor and assigned again; both set the same value.
        var entity = new RegionEntity(id)
        {
            Id = id,
            RegionName = regionName,
            City = RegionCityValueObject.Create(cityId, cityName),
            State = RegionStateValueObject.Create(stateId, stateName),
            Country = RegionCountryValueObject.Create(countryId, countryName)
        };
        return entity;
    }
}
