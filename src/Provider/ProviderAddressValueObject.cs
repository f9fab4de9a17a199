/*
 * Holds a provider's address as region id and region, city, state and country names inherited from
 * AddressValueObject. ProviderEntity.Create builds one from the region fields of its args, and
 * equality compares all five values.
 */
using System.Collections.Generic;
using Melteria.Masterdata.Shared;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// This entity used to store provider address data
/// </summary>
public class ProviderAddressValueObject : AddressValueObject
{
    /// <summary>
    /// Stores each argument as given, without validation.
    /// </summary>
    public static ProviderAddressValueObject Create(System.Guid regionId,
                                                    string regionName,
                                                    string cityName,
                                                    string stateName,
                                                    string countryName)
    {
        return new ProviderAddressValueObject
        {
            RegionId = regionId,
            RegionName = regionName,
            CityName = cityName,
            StateName = stateName,
            CountryName = countryName
        };
    }
    /// <summary>
    /// All five fields take part in equality, so changing any one name makes a different value.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return RegionId;
        yield return RegionName;
        yield return CityName;
        yield return StateName;
        yield return CountryName;
    }
}
