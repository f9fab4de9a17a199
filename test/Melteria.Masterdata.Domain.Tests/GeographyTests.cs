/*
 * Tests the country, state, city and region managers. Each keeps names unique within a parent,
 * publishes an updated event on a rename and rewrites the parent names that children store as
 * copies. The static ids Egypt, Cairo, Giza and Nasr are only parent ids: no country, state or
 * city entity is created for them. The helpers store fixed parent-name copies ("Egypt", "Cairo",
 * "Nasr City") whatever id is passed, so a city under Giza still carries the state name "Cairo".
 * That lets the rename tests tell, by id, which rows a rewrite touched. Reads of stored state go
 * through GetInNewScope.
 */
using Melteria.Masterdata.City;
using Melteria.Masterdata.Country;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Region;
using Melteria.Masterdata.State;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class GeographyTests : MasterdataTestBase
{
    private ICountryManager Countries => GetRequiredService<ICountryManager>();
    private IStateManager States => GetRequiredService<IStateManager>();
    private ICityManager Cities => GetRequiredService<ICityManager>();
    private IRegionManager Regions => GetRequiredService<IRegionManager>();

    /// <summary>
    /// These fields are static, so one set of ids is shared by every test in the class.
    /// </summary>
    private static readonly Guid Egypt = Guid.NewGuid(), Cairo = Guid.NewGuid(), Giza = Guid.NewGuid(), Nasr = Guid.NewGuid();

    private async Task<StateEntity> State(string name, Guid? countryId = null)
        => (await States.CreateAsync(StateEntity.Create(Guid.NewGuid(), name, countryId ?? Egypt, "Egypt"))).Value;

    private async Task<CityEntity> City(string name, Guid stateId, Guid? countryId = null)
        => (await Cities.CreateAsync(CityEntity.Create(Guid.NewGuid(), name, stateId, "Cairo", countryId ?? Egypt, "Egypt"))).Value;

    private async Task<RegionEntity> Region(string name, Guid cityId, Guid stateId)
        => (await Regions.CreateAsync(RegionEntity.Create(Guid.NewGuid(), name, cityId, "Nasr City", stateId, "Cairo", Egypt, "Egypt"))).Value;

    [Fact]
    public async Task Countries_are_created_read_and_queried_by_name()
    {
        var egypt = await Countries.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Egypt"));
        await Countries.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Jordan"));

        Assert.Equal("Egypt", (await GetInNewScope<ICountryManager>().GetAsync(egypt.Value.Id)).Value.CountryName);
        // " GYP " is trimmed and matched without case as part of the name, so only Egypt is found.
        Assert.Equal("Egypt", Assert.Single((await Countries.CreateFilteredQuery(" GYP ")).Value).CountryName);
        // With no filter argument, CreateFilteredQuery returns every country.
        Assert.Equal(2, (await Countries.CreateFilteredQuery()).Value.Count());
        Assert.Equal(2, (await Countries.GetQueryableAsync()).Value.Count());
        // The duplicate check compares names, so a new id does not avoid it; the failure comes
        // back as a result error, not an exception.
        Assert.Equal("Country with name 'Egypt' already exists",
            (await Countries.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Egypt"))).Errors[0].Message);
    }

    [Fact]
    public async Task Country_update_renames_publishes_and_rejects_a_taken_name()
    {
        var egypt = (await Countries.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Egypt"))).Value;
        await Countries.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Jordan"));

        // Renaming to a name another country holds fails with the same message as a duplicate
        // create.
        Assert.Equal("Country with name 'Jordan' already exists", (await Countries.UpdateAsync(egypt, "Jordan")).Errors[0].Message);
        // With the name argument left out, the update keeps the current name.
        Assert.Equal("Egypt", (await Countries.UpdateAsync(egypt)).Value.CountryName);
        await Countries.UpdateAsync(egypt, "Misr");

        Assert.Equal("Misr", (await GetInNewScope<ICountryManager>().GetAsync(egypt.Id)).Value.CountryName);
        // Last is used so the check depends only on the final rename to "Misr".
        var updated = Events.Of<CountryUpdatedLocalEto>().Last();
        Assert.Equal((egypt.Id, "Misr"), (updated.CountryId, updated.CountryName));
    }

    [Fact]
    public async Task Country_delete_hides_it_and_a_missing_id_fails_411()
    {
        var egypt = (await Countries.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Egypt"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Countries.DeleteAsync(egypt.Id)).IsSuccess);

        Assert.Equal($"Country {missing} was not found", (await Countries.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<ICountryManager>().GetAsync(egypt.Id));
    }

    [Fact]
    public async Task States_are_unique_per_country_and_listed_and_queried_by_country()
    {
        var cairo = await State("Cairo");
        await State("Giza");
        // The same name under a different country id is accepted, so state names are unique per
        // country.
        await State("Cairo", Guid.NewGuid());

        Assert.Equal("State with name 'Cairo' already exists",
            (await States.CreateAsync(StateEntity.Create(Guid.NewGuid(), "Cairo", Egypt, "Egypt"))).Errors[0].Message);
        Assert.Equal("Egypt", (await GetInNewScope<IStateManager>().GetAsync(cairo.Id)).Value.Country!.CountryName);
        // Order sorts the names, so the check does not depend on the order the manager returns;
        // the Cairo under the other country id is excluded.
        Assert.Equal(["Cairo", "Giza"], (await States.GetAllByCountryIdAsync(Egypt)).Value.Select(x => x.StateName).Order());
        // " cAI" is trimmed and matched without case against the names of Egypt's states, which
        // matches only Cairo.
        Assert.Equal(cairo.Id, Assert.Single((await States.GetQueryableByCountryIdAsync(Egypt, " cAI")).Value).Id);
        Assert.Equal(2, (await States.GetQueryableByCountryIdAsync(Egypt)).Value.Count());
    }

    [Fact]
    public async Task State_update_renames_and_publishes_with_the_country()
    {
        var cairo = await State("Cairo");
        await State("Giza");

        // Giza is taken in the same country, so this rename fails.
        Assert.True((await States.UpdateAsync(cairo, "Giza")).IsFailed);
        var result = await States.UpdateAsync(cairo, "Al Qahirah");

        Assert.True(result.IsSuccess);
        Assert.Equal("Al Qahirah", (await GetInNewScope<IStateManager>().GetAsync(cairo.Id)).Value.StateName);
        // Single shows that the failed rename published nothing; the event carries the state's
        // country id and its country-name copy.
        var updated = Assert.Single(Events.Of<StateUpdatedLocalEto>());
        Assert.Equal((cairo.Id, "Al Qahirah", Egypt, "Egypt"), (updated.StateId, updated.StateName, updated.CountryId, updated.CountryName));
    }

    [Fact]
    public async Task Host_and_tenant_level_updates_publish_with_their_tenant()
    {
        var tenant = Guid.NewGuid();
        // Inside the using block the current tenant is the new id, and the state and city created
        // and renamed there are made under it.
        using (GetRequiredService<ICurrentTenant>().Change(tenant))
        {
            var state = await State("Cairo");
            await States.UpdateAsync(state, "Giza");
            await Cities.UpdateAsync(await City("Nasr City", state.Id), "Heliopolis");
        }
        var hostState = await State("Alexandria");
        var hostCity = await City("Smouha", hostState.Id);

        Assert.True((await States.UpdateAsync(hostState, "Alex")).IsSuccess);
        Assert.True((await Cities.UpdateAsync(hostCity, "Sidi Gaber")).IsSuccess);

        // Events from the tenant block carry its id, and the host updates carry Guid.Empty, in
        // call order.
        Assert.Equal([tenant, Guid.Empty], Events.Of<StateUpdatedLocalEto>().Select(x => x.TenantId));
        Assert.Equal([tenant, Guid.Empty], Events.Of<CityUpdatedLocalEto>().Select(x => x.TenantId));
    }

    [Fact]
    public async Task Renaming_a_country_rewrites_the_copies_on_its_states_only()
    {
        var cairo = await State("Cairo");
        var other = await State("Amman", Guid.NewGuid());

        // Only states with country id Egypt get the new copy; the Amman state under another id
        // keeps "Egypt", as the reads below show.
        Assert.True((await States.UpdateStatesCountryNameAsync(Egypt, "Misr")).IsSuccess);

        var stored = GetInNewScope<IStateManager>();
        Assert.Equal("Misr", (await stored.GetAsync(cairo.Id)).Value.Country!.CountryName);
        Assert.Equal("Egypt", (await stored.GetAsync(other.Id)).Value.Country!.CountryName);
    }

    [Fact]
    public async Task State_delete_hides_it_and_a_missing_id_fails_411()
    {
        var cairo = await State("Cairo");
        var missing = Guid.NewGuid();

        Assert.True((await States.DeleteAsync(cairo.Id)).IsSuccess);

        Assert.Equal($"State {missing} was not found", (await States.DeleteAsync(missing)).Errors[0].Message);
        // The deleted state no longer appears in its country's list.
        Assert.Empty((await GetInNewScope<IStateManager>().GetAllByCountryIdAsync(Egypt)).Value);
    }

    [Fact]
    public async Task Cities_are_unique_per_country_and_listed_by_state_and_country()
    {
        var nasr = await City("Nasr City", Cairo);
        await City("Dokki", Giza);
        // A Nasr City under a fresh country id is accepted even with state id Cairo, so city names
        // are unique per country.
        await City("Nasr City", Cairo, Guid.NewGuid());

        // Nasr City already exists in Egypt, so this fails even though the state id differs.
        Assert.Equal("City with name 'Nasr City' already exists",
            (await Cities.CreateAsync(CityEntity.Create(Guid.NewGuid(), "Nasr City", Giza, "Giza", Egypt, "Egypt"))).Errors[0].Message);
        Assert.Equal("Cairo", (await GetInNewScope<ICityManager>().GetAsync(nasr.Id)).Value.State!.StateName);
        // Both Nasr City rows have state id Cairo, one in each country, so listing by state
        // returns two.
        Assert.Equal(2, (await Cities.GetAllByStateIdAsync(Cairo)).Value.Count);
        Assert.Equal(["Dokki", "Nasr City"], (await Cities.GetAllByCountryIdAsync(Egypt)).Value.Select(x => x.CityName).Order());
        // The state-filtered query ignores country: " NASR" matches both rows under Cairo, while
        // Dokki, stored under Giza, is not found under Cairo.
        Assert.Equal(2, (await Cities.GetQueryableByStateIdAsync(Cairo, " NASR")).Value.Count());
        Assert.Empty((await Cities.GetQueryableByStateIdAsync(Cairo, "Dokki")).Value);
    }

    [Fact]
    public async Task City_update_renames_and_publishes_with_its_state_and_country()
    {
        var nasr = await City("Nasr City", Cairo);
        await City("Dokki", Giza);

        // Dokki exists in Egypt under another state, and the rename still fails under the
        // per-country rule.
        Assert.True((await Cities.UpdateAsync(nasr, "Dokki")).IsFailed);
        Assert.True((await Cities.UpdateAsync(nasr, "Madinet Nasr")).IsSuccess);

        Assert.Equal("Madinet Nasr", (await GetInNewScope<ICityManager>().GetAsync(nasr.Id)).Value.CityName);
        var updated = Assert.Single(Events.Of<CityUpdatedLocalEto>());
        // The event takes its state and country names from the city's stored copies.
        Assert.Equal((nasr.Id, "Madinet Nasr", Cairo, "Cairo", Egypt, "Egypt"),
            (updated.CityId, updated.CityName, updated.StateId, updated.StateName, updated.CountryId, updated.CountryName));
    }

    [Fact]
    public async Task Renaming_a_state_or_country_rewrites_the_copies_on_their_cities()
    {
        var nasr = await City("Nasr City", Cairo);
        var dokki = await City("Dokki", Giza);
        // Amman gets fresh state and country ids, so neither rewrite below reaches it, although
        // its copies read "Cairo" and "Egypt".
        var amman = await City("Amman", Guid.NewGuid(), Guid.NewGuid());

        // The state rewrite matches by state id, so only Nasr City changes; Dokki keeps its
        // "Cairo" copy because its state id is Giza.
        await Cities.UpdateCitiesStateNameAsync(Cairo, "Al Qahirah");
        await Cities.UpdateCitiesCountryNameAsync(Egypt, "Misr");

        var stored = GetInNewScope<ICityManager>();
        Assert.Equal(("Al Qahirah", "Misr"), ((await stored.GetAsync(nasr.Id)).Value.State!.StateName, (await stored.GetAsync(nasr.Id)).Value.Country!.CountryName));
        Assert.Equal(("Cairo", "Misr"), ((await stored.GetAsync(dokki.Id)).Value.State!.StateName, (await stored.GetAsync(dokki.Id)).Value.Country!.CountryName));
        Assert.Equal(("Cairo", "Egypt"), ((await stored.GetAsync(amman.Id)).Value.State!.StateName, (await stored.GetAsync(amman.Id)).Value.Country!.CountryName));
    }

    [Fact]
    public async Task City_delete_hides_it_and_a_missing_id_fails_411()
    {
        var nasr = await City("Nasr City", Cairo);
        var missing = Guid.NewGuid();

        Assert.True((await Cities.DeleteAsync(nasr.Id)).IsSuccess);

        Assert.Equal($"City {missing} was not found", (await Cities.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<ICityManager>().GetAsync(nasr.Id));
    }

    [Fact]
    public async Task Regions_are_unique_per_city_and_listed_by_city_state_and_country()
    {
        var north = await Region("North", Nasr, Cairo);
        await Region("South", Nasr, Cairo);
        // North is accepted again under a fresh city id, so region names are unique per city.
        await Region("North", Guid.NewGuid(), Giza);

        Assert.Equal("Region with name 'North' already exists",
            (await Regions.CreateAsync(RegionEntity.Create(Guid.NewGuid(), "North", Nasr, "Nasr City", Cairo, "Cairo", Egypt, "Egypt"))).Errors[0].Message);
        Assert.Equal("Nasr City", (await GetInNewScope<IRegionManager>().GetAsync(north.Id)).Value.City.CityName);
        Assert.Equal(2, (await Regions.GetAllByCityIdAsync(Nasr)).Value.Count);
        // By state only the two Cairo regions count, since the third North is under Giza; by
        // country all three share Egypt.
        Assert.Equal(2, (await Regions.GetAllByStateIdAsync(Cairo)).Value.Count);
        Assert.Equal(3, (await Regions.GetAllByCountryIdAsync(Egypt)).Value.Count);
        // " nor" matches North but not South in the same city.
        Assert.Equal(north.Id, Assert.Single((await Regions.GetQueryableByCityIdAsync(Nasr, " nor")).Value).Id);
    }

    [Fact]
    public async Task Region_update_renames_and_publishes()
    {
        var north = await Region("North", Nasr, Cairo);
        await Region("South", Nasr, Cairo);

        Assert.True((await Regions.UpdateAsync(north, "South")).IsFailed);
        Assert.True((await Regions.UpdateAsync(north, "Upper")).IsSuccess);

        Assert.Equal("Upper", (await GetInNewScope<IRegionManager>().GetAsync(north.Id)).Value.RegionName);
        var updated = Assert.Single(Events.Of<RegionUpdatedLocalEto>());
        // The update runs in host context, so TenantId is Guid.Empty; CityId is the region's city
        // id.
        Assert.Equal((north.Id, "Upper", Nasr, Guid.Empty), (updated.RegionId, updated.RegionName, updated.CityId, updated.TenantId));
    }

    [Fact]
    public async Task Renaming_a_city_state_or_country_rewrites_regions_with_one_event_each()
    {
        var north = await Region("North", Nasr, Cairo);
        var south = await Region("South", Nasr, Cairo);
        var west = await Region("West", Guid.NewGuid(), Giza);

        await Regions.UpdateRegionsCityNameAsync(Nasr, "Madinet Nasr");
        // The city rewrite raises one event for each region with city id Nasr (north and south),
        // compared after sorting the ids.
        Assert.Equal(new[] { north.Id, south.Id }.Order(), Events.Of<RegionUpdatedLocalEto>().Where(x => x.CityName == "Madinet Nasr").Select(x => x.RegionId).Order());
        await Regions.UpdateRegionsStateNameAsync(Cairo, "Al Qahirah");
        // Each event carries the region's full current copies, so after the state rewrite both
        // events show the new state and the earlier new city name.
        Assert.Equal(2, Events.Of<RegionUpdatedLocalEto>().Count(x => x.StateName == "Al Qahirah" && x.CityName == "Madinet Nasr"));
        await Regions.UpdateRegionsCountryNameAsync(Egypt, "Misr");

        var events = Events.Of<RegionUpdatedLocalEto>().Where(x => x.CountryName == "Misr").ToList();
        Assert.Equal(3, events.Count);
        // West matched the country rewrite through the Egypt id but not the city or state
        // rewrites, so its copies keep "Nasr City" and "Cairo".
        Assert.Equal(("Nasr City", "Cairo"), (events.Single(x => x.RegionId == west.Id).CityName, events.Single(x => x.RegionId == west.Id).StateName));
        var stored = (await GetInNewScope<IRegionManager>().GetAsync(south.Id)).Value;
        Assert.Equal(("Madinet Nasr", "Al Qahirah", "Misr"), (stored.City.CityName, stored.State.StateName, stored.Country.CountryName));
    }

    [Fact]
    public async Task Region_delete_hides_it_and_a_missing_id_fails_411()
    {
        var north = await Region("North", Nasr, Cairo);
        var missing = Guid.NewGuid();

        Assert.True((await Regions.DeleteAsync(north.Id)).IsSuccess);

        Assert.Equal($"Region {missing} was not found", (await Regions.DeleteAsync(missing)).Errors[0].Message);
        // Listing by city after the delete returns nothing.
        Assert.Empty((await GetInNewScope<IRegionManager>().GetAllByCityIdAsync(Nasr)).Value);
    }
}
