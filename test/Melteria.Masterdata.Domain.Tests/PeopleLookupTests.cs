/*
 * Tests three lookup managers, for nationality, identity type and currency, which share one shape.
 * Each creates entries whose code and name must be unique, reads them by id, queries only active
 * rows, applies partial updates, and deletes, raising local events along the way. For each type a
 * helper builds an entity, one test covers creation and querying, one the duplicate checks and one
 * update and delete. Reads go through a fresh scope so they see saved rows, and events are taken
 * from the recorder the base class registers.
 */
using Melteria.Masterdata.Args.Currency;
using Melteria.Masterdata.Args.IdentityType;
using Melteria.Masterdata.Args.Nationality;
using Melteria.Masterdata.Currency;
using Melteria.Masterdata.IdentityType;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Nationality;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

/// <summary>Nationality, IdentityType and Currency: code and name lookups with active flags.</summary>
public class PeopleLookupTests : MasterdataTestBase
{
    /// <summary>
    /// Each property resolves its manager again from the test's single scope.
    /// </summary>
    private NationalityManager Nationalities => GetRequiredService<NationalityManager>();
    private IIdentityTypeManager IdentityTypes => GetRequiredService<IIdentityTypeManager>();
    private CurrencyManager Currencies => GetRequiredService<CurrencyManager>();

    /// <summary>
    /// Every helper builds SecondaryLanguageName by appending -2 to the name, so Egyptian gives
    /// Egyptian-2; the nationality and identity type helpers also set Description to d.
    /// </summary>
    private static NationalityEntity Nationality(string code, string name, bool active = true)
        => NationalityEntity.Create(new CreateNationalityArgs { Id = Guid.NewGuid(), Code = code, Name = name, SecondaryLanguageName = name + "-2", Description = "d", IsActive = active });

    private static IdentityTypeEntity IdentityType(string code, string name, bool active = true)
        => IdentityTypeEntity.Create(new CreateIdentityTypeArgs { Id = Guid.NewGuid(), Code = code, Name = name, SecondaryLanguageName = name + "-2", Description = "d", IsActive = active });

    /// <summary>
    /// The currency helper sets no Description.
    /// </summary>
    private static CurrencyEntity Currency(string code, string name, bool active = true)
        => CurrencyEntity.Create(new CreateCurrencyArgs { Id = Guid.NewGuid(), Code = code, Name = name, SecondaryLanguageName = name + "-2", IsActive = active });

    [Fact]
    public async Task Nationalities_are_created_read_and_only_active_ones_queried()
    {
        var egyptian = (await Nationalities.CreateAsync(Nationality("EG", "Egyptian"))).Value;
        // JO is inactive, yet it is still created and announced.
        await Nationalities.CreateAsync(Nationality("JO", "Jordanian", active: false));

        Assert.Equal("Egyptian-2", (await GetInNewScope<NationalityManager>().GetAsync(egyptian.Id)).Value.SecondaryLanguageName);
        // GetQueryableAsync leaves out the inactive JO, so only egyptian is returned.
        Assert.Equal(egyptian.Id, Assert.Single((await Nationalities.GetQueryableAsync()).Value).Id);
        // Created events arrive in creation order, inactive entries included.
        Assert.Equal(["EG", "JO"], Events.Of<NationalityCreatedLocalEto>().Select(x => x.NationalityCode));
    }

    [Fact]
    public async Task Nationality_create_checks_the_code_then_the_name_410()
    {
        await Nationalities.CreateAsync(Nationality("EG", "Egyptian"));

        // Repeating both code and name reports the code; a new code with the same name reports the
        // name.
        Assert.Equal("Nationality with code 'EG' already exists", (await Nationalities.CreateAsync(Nationality("EG", "Egyptian"))).Errors[0].Message);
        Assert.Equal("Nationality with name 'Egyptian' already exists", (await Nationalities.CreateAsync(Nationality("XX", "Egyptian"))).Errors[0].Message);
        // A single created event is recorded, so failed creates raise none.
        Assert.Single(Events.Of<NationalityCreatedLocalEto>());
    }

    [Fact]
    public async Task Nationality_update_patches_and_delete_fails_411_for_a_missing_id()
    {
        var egyptian = (await Nationalities.CreateAsync(Nationality("EG", "Egyptian"))).Value;
        await Nationalities.CreateAsync(Nationality("JO", "Jordanian"));

        // Taking JO's code fails, and the Single check below shows it raised no updated event.
        Assert.Equal("Nationality with code 'JO' already exists", (await Nationalities.UpdateAsync(egyptian, new UpdateNationalityArgs { Code = "JO" })).Errors[0].Message);
        // Only Name and IsActive are given, so Code and Description keep EG and d.
        Assert.True((await Nationalities.UpdateAsync(egyptian, new UpdateNationalityArgs { Name = "Misri", IsActive = false })).IsSuccess);
        var stored = (await GetInNewScope<NationalityManager>().GetAsync(egyptian.Id)).Value;
        Assert.Equal(("EG", "Misri", "d", false), (stored.Code, stored.Name, stored.Description, stored.IsActive));
        Assert.Equal("Misri", Assert.Single(Events.Of<NationalityUpdatedLocalEto>()).NationalityName);

        var missing = Guid.NewGuid();
        Assert.True((await Nationalities.DeleteAsync(egyptian.Id)).IsSuccess);
        // A missing id yields a failed result, while reading the deleted row below throws
        // EntityNotFoundException.
        Assert.Equal($"Nationality {missing} was not found", (await Nationalities.DeleteAsync(missing)).Errors[0].Message);
        Assert.Equal(egyptian.Id, Assert.Single(Events.Of<NationalityDeletedLocalEto>()).NationalityId);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<NationalityManager>().GetAsync(egyptian.Id));
    }

    [Fact]
    public async Task Identity_types_are_created_read_and_queried_by_search_key_and_activity()
    {
        var passport = (await IdentityTypes.CreateAsync(IdentityType("P", "Passport"))).Value;
        await IdentityTypes.CreateAsync(IdentityType("N", "National card", active: false));
        await IdentityTypes.CreateAsync(IdentityType("D", "Driving card"));

        Assert.Equal("Passport", (await GetInNewScope<IIdentityTypeManager>().GetAsync(passport.Id)).Value.Name);
        // GetQueryableAsync drops the inactive N, leaving 2 of 3.
        Assert.Equal(2, (await IdentityTypes.GetQueryableAsync()).Value.Count());
        // CreateFilteredQuery with no filter keeps inactive rows, so all 3 are returned.
        Assert.Equal(3, (await IdentityTypes.CreateFilteredQuery(new IdentityTypeCreateFilteredQueryArgs())).Value.Count());
        // SearchKey card matches National card and Driving card but not Passport, giving 2; adding
        // IsActive false narrows them to N.
        Assert.Equal(2, (await IdentityTypes.CreateFilteredQuery(new IdentityTypeCreateFilteredQueryArgs { SearchKey = "card" })).Value.Count());
        Assert.Equal("N", Assert.Single((await IdentityTypes.CreateFilteredQuery(new IdentityTypeCreateFilteredQueryArgs { SearchKey = "card", IsActive = false })).Value).Code);
        Assert.Equal(["P", "N", "D"], Events.Of<IdentityTypeCreatedLocalEto>().Select(x => x.IdentityTypeCode));
    }

    [Fact]
    public async Task Identity_type_create_checks_the_code_then_the_name_410()
    {
        await IdentityTypes.CreateAsync(IdentityType("P", "Passport"));

        Assert.Equal("IdentityType with code 'P' already exists", (await IdentityTypes.CreateAsync(IdentityType("P", "Passport"))).Errors[0].Message);
        Assert.Equal("IdentityType with name 'Passport' already exists", (await IdentityTypes.CreateAsync(IdentityType("X", "Passport"))).Errors[0].Message);
        // Neither failed create was stored.
        Assert.Single((await IdentityTypes.GetQueryableAsync()).Value);
    }

    [Fact]
    public async Task Identity_type_update_patches_and_delete_fails_411_for_a_missing_id()
    {
        var passport = (await IdentityTypes.CreateAsync(IdentityType("P", "Passport"))).Value;
        await IdentityTypes.CreateAsync(IdentityType("N", "National card"));

        // A name clash on update reports the name.
        Assert.Equal("IdentityType with name 'National card' already exists", (await IdentityTypes.UpdateAsync(passport, new UpdateIdentityTypeArgs { Name = "National card" })).Errors[0].Message);
        Assert.True((await IdentityTypes.UpdateAsync(passport, new UpdateIdentityTypeArgs { Code = "PP", Description = "travel" })).IsSuccess);
        var stored = (await GetInNewScope<IIdentityTypeManager>().GetAsync(passport.Id)).Value;
        // Name and IsActive were not in the args, so they keep Passport and true.
        Assert.Equal(("PP", "Passport", "travel", true), (stored.Code, stored.Name, stored.Description, stored.IsActive));
        // The event carries the new code PP.
        Assert.Equal("PP", Assert.Single(Events.Of<IdentityTypeUpdatedLocalEto>()).IdentityTypeCode);

        var missing = Guid.NewGuid();
        Assert.True((await IdentityTypes.DeleteAsync(passport.Id)).IsSuccess);
        Assert.Equal($"IdentityType {missing} was not found", (await IdentityTypes.DeleteAsync(missing)).Errors[0].Message);
        Assert.Equal(passport.Id, Assert.Single(Events.Of<IdentityTypeDeletedLocalEto>()).IdentityTypeId);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IIdentityTypeManager>().GetAsync(passport.Id));
    }

    [Fact]
    public async Task Currencies_are_created_read_and_only_active_ones_queried()
    {
        var pound = (await Currencies.CreateAsync(Currency("EGP", "Pound"))).Value;
        await Currencies.CreateAsync(Currency("JOD", "Dinar", active: false));

        Assert.Equal("Pound", (await GetInNewScope<CurrencyManager>().GetAsync(pound.Id)).Value.Name);
        Assert.Equal(pound.Id, Assert.Single((await Currencies.GetQueryableAsync()).Value).Id);
        Assert.Equal(["EGP", "JOD"], Events.Of<CurrencyCreatedLocalEto>().Select(x => x.CurrencyCode));
    }

    [Fact]
    public async Task Currency_create_checks_the_code_then_the_name_410()
    {
        // The stored currency is inactive, yet it still blocks both its code and its name below.
        await Currencies.CreateAsync(Currency("EGP", "Pound", active: false));

        Assert.Equal("Currency with code 'EGP' already exists", (await Currencies.CreateAsync(Currency("EGP", "Pound"))).Errors[0].Message);
        Assert.Equal("Currency with name 'Pound' already exists", (await Currencies.CreateAsync(Currency("GBP", "Pound"))).Errors[0].Message);
        Assert.Single(Events.Of<CurrencyCreatedLocalEto>());
    }

    [Fact]
    public async Task Currency_update_patches_and_delete_fails_411_for_a_missing_id()
    {
        var pound = (await Currencies.CreateAsync(Currency("EGP", "Pound"))).Value;
        await Currencies.CreateAsync(Currency("JOD", "Dinar"));

        Assert.Equal("Currency with code 'JOD' already exists", (await Currencies.UpdateAsync(pound, new UpdateCurrencyArgs { Code = "JOD" })).Errors[0].Message);
        Assert.True((await Currencies.UpdateAsync(pound, new UpdateCurrencyArgs { Name = "Egyptian Pound", Description = "" })).IsSuccess);
        var stored = (await GetInNewScope<CurrencyManager>().GetAsync(pound.Id)).Value;
        // SecondaryLanguageName was not given, so it keeps Pound-2 from creation.
        Assert.Equal(("EGP", "Egyptian Pound", "", "Pound-2"), (stored.Code, stored.Name, stored.Description, stored.SecondaryLanguageName));
        // One updated event is recorded, so the failed code change raised none.
        Assert.Equal("Egyptian Pound", Assert.Single(Events.Of<CurrencyUpdatedLocalEto>()).CurrencyName);

        var missing = Guid.NewGuid();
        Assert.True((await Currencies.DeleteAsync(pound.Id)).IsSuccess);
        Assert.Equal($"Currency {missing} was not found", (await Currencies.DeleteAsync(missing)).Errors[0].Message);
        Assert.Equal(pound.Id, Assert.Single(Events.Of<CurrencyDeletedLocalEto>()).CurrencyId);
        // Reading a deleted currency throws EntityNotFoundException, unlike the failed result
        // DeleteAsync gives for a missing id.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<CurrencyManager>().GetAsync(pound.Id));
    }
}
