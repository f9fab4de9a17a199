/*
 * Abstract value-object base holding a region id with region, city, state and country names, set
 * only by derived classes.
 */
using System;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Shared;
public abstract class AddressValueObject : ValueObject
{
    public Guid RegionId { get; protected set; }

    public string? RegionName { get; protected set; }

    public string? CityName { get; protected set; }

    public string? StateName { get; protected set; }

    public string? CountryName { get; protected set; }
}
