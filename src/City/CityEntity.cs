/*
 * Stores a tenant-scoped, fully audited city that embeds its state and country as value objects;
 * Create builds both value objects from raw ids and names, so callers pass plain values.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.City;

public class CityEntity : FullAuditedEntity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string? CityName { get; internal set; }
    public CityCountryValueObject? Country { get; internal set; }
    public CityStateValueObject? State { get; internal set; }

    private CityEntity()
    { }

    private CityEntity(Guid id) : base(id)
    { }

    /// <summary>
    /// The id comes from the caller rather than being generated here, and this method leaves
    /// TenantId unset.
    /// </summary>
    public static CityEntity Create(Guid id, string? CityName, Guid stateId, string stateName, Guid countryId, string countryName)
    {
        return new CityEntity(id)
        {
            CityName = CityName,
            State = CityStateValueObject.Create(stateId, stateName),
            Country = CityCountryValueObject.Create(countryId, countryName)
        };
    }
}
