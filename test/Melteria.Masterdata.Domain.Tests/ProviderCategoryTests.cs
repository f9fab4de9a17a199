/*
 * Exercises the provider category manager through create, read, filtered query, update and delete.
 * Each test builds entities with New, calls the manager, then rereads through GetInNewScope so
 * assertions see stored state rather than the returned instance. It also checks the captured local
 * events for the created, updated or deleted message.
 */
using Melteria.Masterdata.Args.ProviderCategory;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.ProviderCategory;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ProviderCategoryTests : MasterdataTestBase
{
    private IProviderCategoryManager Manager => GetRequiredService<IProviderCategoryManager>();

    /// <summary>
    /// Builds an unsaved entity with a fresh id; active defaults to true, so only the inactive case
    /// passes it.
    /// </summary>
    private static ProviderCategoryEntity New(string code, string name, bool active = true) =>
        ProviderCategoryEntity.Create(new CreateProviderCategoryArgs { Id = Guid.NewGuid(), Code = code, Name = name, IsActive = active });

    [Fact]
    public async Task Create_get_and_query_provider_categories()
    {
        var hospital = (await Manager.CreateAsync(New("H", "Hospital"))).Value;
        await Manager.CreateAsync(New("L", "Lab", active: false));

        var stored = (await GetInNewScope<IProviderCategoryManager>().GetAsync(hospital.Id)).Value;
        // Secondary language name and description were never set by New, yet they read back as
        // empty strings rather than null.
        Assert.Equal(("H", "Hospital", "", ""), (stored.Code, stored.Name, stored.SecondaryLanguageName, stored.Description));
        // Two categories were created, but only Hospital comes back here, so the inactive Lab is
        // left out of GetQueryableAsync; the filtered query on the next line still finds it by a
        // partial name.
        Assert.Equal("Hospital", Assert.Single((await Manager.GetQueryableAsync()).Value).Name);
        Assert.Equal("Lab", Assert.Single((await Manager.CreateFilteredQuery(new ProviderCategoryCreateFilteredQueryArgs { SearchBy = "name", Q = "La" })).Value).Name);
        var created = Events.Of<ProviderCategoryCreatedLocalEto>().Single(e => e.Id == hospital.Id);
        Assert.Equal(("H", "Hospital"), (created.Code, created.Name));
    }

    [Fact]
    public async Task A_taken_code_or_name_fails_410_on_create_and_update()
    {
        await Manager.CreateAsync(New("H", "Hospital"));
        var lab = (await Manager.CreateAsync(New("L", "Lab"))).Value;

        // Each call conflicts on exactly one of code or name, so the first error message shows
        // which uniqueness rule fired.
        Assert.Equal("Provider Category with code 'H' already exists", (await Manager.CreateAsync(New("H", "Other"))).Errors[0].Message);
        Assert.Equal("Provider Category with name 'Hospital' already exists", (await Manager.CreateAsync(New("X", "Hospital"))).Errors[0].Message);
        Assert.Equal("Provider Category with code 'H' already exists", (await Manager.UpdateAsync(lab, new UpdateProviderCategoryArgs { Code = "H" })).Errors[0].Message);
        Assert.Equal("Provider Category with name 'Hospital' already exists", (await Manager.UpdateAsync(lab, new UpdateProviderCategoryArgs { Name = "Hospital" })).Errors[0].Message);
        // Still two rows, and lab keeps code L in a new scope, so the rejected updates saved
        // nothing.
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
        Assert.Equal("L", (await GetInNewScope<IProviderCategoryManager>().GetAsync(lab.Id)).Value.Code);
    }

    [Fact]
    public async Task Update_patches_only_the_given_values()
    {
        var lab = (await Manager.CreateAsync(New("L", "Lab"))).Value;

        Assert.True((await Manager.UpdateAsync(lab, new UpdateProviderCategoryArgs { Name = "Laboratory", Description = "tests" })).IsSuccess);

        var stored = (await GetInNewScope<IProviderCategoryManager>().GetAsync(lab.Id)).Value;
        // Code and IsActive were absent from the update args yet kept their old values, so unset
        // fields leave the stored value alone.
        Assert.Equal(("L", "Laboratory", "tests", true), (stored.Code, stored.Name, stored.Description, stored.IsActive));
        var updated = Assert.Single(Events.Of<ProviderCategoryUpdatedLocalEto>());
        Assert.Equal((lab.Id, "Laboratory"), (updated.Id, updated.Name));
    }

    [Fact]
    public async Task Delete_removes_the_provider_category_and_a_missing_id_fails_411()
    {
        var lab = (await Manager.CreateAsync(New("L", "Lab"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(lab.Id)).IsSuccess);

        // An unknown id gives a failed result with a message rather than an exception, while
        // GetAsync on the deleted id throws EntityNotFoundException.
        Assert.Equal($"Provider Category {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IProviderCategoryManager>().GetAsync(lab.Id));
        Assert.Equal(lab.Id, Assert.Single(Events.Of<ProviderCategoryDeletedLocalEto>()).Id);
    }
}
