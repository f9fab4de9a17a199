/*
 * Update-only payloads for the four geography levels: country, state, city and region. Each level
 * repeats the id and name of every level above it, so the payload alone names the whole chain. All
 * of them carry the nullable tenant id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class CountryUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CountryId { get; set; }
    public string CountryName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class StateUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid StateId { get; set; }
    public string StateName { get; set; }
    public Guid CountryId { get; set; }
    public string CountryName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// A city update carries three id/name pairs: the city, its state and that state's country.
/// </summary>
public class CityUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CityId { get; set; }
    public string CityName { get; set; }
    public Guid StateId { get; set; }
    public string StateName { get; set; }
    public Guid CountryId { get; set; }
    public string CountryName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// A region update carries four pairs: region, city, state and country.
/// </summary>
public class RegionUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public Guid CityId { get; set; }
    public string CityName { get; set; }
    public Guid StateId { get; set; }
    public string StateName { get; set; }
    public Guid CountryId { get; set; }
    public string CountryName { get; set; }
}
