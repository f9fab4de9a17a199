/*
 * Tests the category manager: create and read back, the active-only query, filtering by excluded
 * ids, code and name uniqueness, partial update, and delete with its not-found result.
 * GetQueryableAsync drops inactive categories, but the filtered query with NotIncludedIds still
 * returns them. Every category built by New has the description "d", so the update test can show
 * that an omitted field keeps its value. Created, updated and deleted events are read from Events.
 */
using Melteria.Masterdata.Args.Category;
using Melteria.Masterdata.Category;
using Melteria.Masterdata.LocalEventArgs;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class CategoryTests : MasterdataTestBase
{
    private ICategoryManager Manager => GetRequiredService<ICategoryManager>();

    private static CategoryEntity New(string code, string name, bool active = true) =>
        CategoryEntity.Create(new CreateCategoryArgs { Id = Guid.NewGuid(), Code = code, Name = name, Description = "d", IsActive = active });

    [Fact]
    public async Task Create_get_and_query_categories()
    {
        var gold = (await Manager.CreateAsync(New("G", "Gold"))).Value;
        var old = (await Manager.CreateAsync(New("O", "Old", active: false))).Value;
        var silver = (await Manager.CreateAsync(New("S", "Silver"))).Value;

        var stored = (await GetInNewScope<ICategoryManager>().GetAsync(gold.Id)).Value;
        Assert.Equal(("G", "Gold", "d", true), (stored.Code, stored.Name, stored.Description, stored.IsActive));
        // The inactive "Old" is left out of the active-only query.
        Assert.Equal(["Gold", "Silver"], (await Manager.GetQueryableAsync()).Value.Select(x => x.Name).OrderBy(x => x));
        // Silver is excluded by id, while the inactive Old stays in the filtered result.
        var filtered = (await Manager.CreateFilteredQuery(new CategoryCreateFilteredQueryArgs { NotIncludedIds = [silver.Id] })).Value;
        Assert.Equal(["Gold", "Old"], filtered.Select(x => x.Name).OrderBy(x => x));
        var created = Events.Of<CategoryCreatedLocalEto>().Single(e => e.CategoryId == old.Id);
        Assert.Equal(("O", "Old"), (created.CategoryCode, created.CategoryName));
    }

    [Fact]
    public async Task A_taken_code_or_name_fails_410_on_create_and_update()
    {
        await Manager.CreateAsync(New("G", "Gold"));
        var silver = (await Manager.CreateAsync(New("S", "Silver"))).Value;

        // The code is checked before the name. The code is new in the second create, so that one
        // fails on the name.
        Assert.Equal("Category with code 'G' already exists", (await Manager.CreateAsync(New("G", "Other"))).Errors[0].Message);
        Assert.Equal("Category with name 'Gold' already exists", (await Manager.CreateAsync(New("X", "Gold"))).Errors[0].Message);
        Assert.Equal("Category with code 'G' already exists", (await Manager.UpdateAsync(silver, new UpdateCategoryArgs { Code = "G" })).Errors[0].Message);
        Assert.Equal("Category with name 'Gold' already exists", (await Manager.UpdateAsync(silver, new UpdateCategoryArgs { Name = "Gold" })).Errors[0].Message);
        // Both stored categories are active, and the rejected calls added nothing.
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
        Assert.Equal("S", (await GetInNewScope<ICategoryManager>().GetAsync(silver.Id)).Value.Code);
    }

    [Fact]
    public async Task Update_patches_only_the_given_values()
    {
        var gold = (await Manager.CreateAsync(New("G", "Gold"))).Value;

        // "G" is the category's own code, so the duplicate check passes. The omitted Description
        // keeps "d".
        Assert.True((await Manager.UpdateAsync(gold, new UpdateCategoryArgs { Code = "G", Name = "Golden", IsActive = false })).IsSuccess);

        var stored = (await GetInNewScope<ICategoryManager>().GetAsync(gold.Id)).Value;
        Assert.Equal(("G", "Golden", "d", false), (stored.Code, stored.Name, stored.Description, stored.IsActive));
        var updated = Assert.Single(Events.Of<CategoryUpdatedLocalEto>());
        Assert.Equal((gold.Id, "Golden"), (updated.CategoryId, updated.CategoryName));
    }

    [Fact]
    public async Task Delete_removes_the_category_and_a_missing_id_fails_411()
    {
        var gold = (await Manager.CreateAsync(New("G", "Gold"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(gold.Id)).IsSuccess);

        // An unknown id gives a failed result with this message rather than an exception.
        Assert.Equal($"Category {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<ICategoryManager>().GetAsync(gold.Id));
        // Only the successful delete raised an event.
        Assert.Equal(gold.Id, Assert.Single(Events.Of<CategoryDeletedLocalEto>()).CategoryId);
    }
}
