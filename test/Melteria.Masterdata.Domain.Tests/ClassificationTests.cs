/*
 * Tests the classification manager: create and read back, the active-only and unfiltered queries,
 * the filtered query, uniqueness, partial update, and delete. Names are stored exactly as given,
 * spaces included. The filtered query trims its inputs, ignores case, matches parts of values, and
 * applies the active flag only when one is given. The other tests follow the same create,
 * read-back-in-new-scope and event checks as the other manager tests.
 */
using Melteria.Masterdata.Args.Classification;
using Melteria.Masterdata.Classification;
using Melteria.Masterdata.LocalEventArgs;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ClassificationTests : MasterdataTestBase
{
    private IClassificationManager Manager => GetRequiredService<IClassificationManager>();

    private static ClassificationEntity New(string code, string name, bool active = true) =>
        ClassificationEntity.Create(new CreateClassificationArgs { Id = Guid.NewGuid(), Code = code, Name = name, IsActive = active });

    [Fact]
    public async Task Create_get_and_query_classifications()
    {
        // The leading and trailing spaces are kept in storage and in the created event.
        var head = (await Manager.CreateAsync(New("HC1", " Head CT "))).Value;
        await Manager.CreateAsync(New("CH", "Chest", active: false));

        Assert.Equal(" Head CT ", (await GetInNewScope<IClassificationManager>().GetAsync(head.Id)).Value.Name);
        // Chest is inactive, so only Head CT is returned. GetAllQueryableAsync returns both.
        Assert.Equal(" Head CT ", Assert.Single((await Manager.GetQueryableAsync()).Value).Name);
        Assert.Equal(2, (await Manager.GetAllQueryableAsync()).Value.Count());
        var created = Events.Of<ClassificationCreatedLocalEto>().Single(e => e.ClassificationId == head.Id);
        Assert.Equal(("HC1", " Head CT "), (created.ClassificationCode, created.ClassificationName));
    }

    [Fact]
    public async Task Filtered_query_matches_trimmed_name_and_code_ignoring_case_and_the_active_flag()
    {
        await Manager.CreateAsync(New("HC1", " Head CT "));
        await Manager.CreateAsync(New("CH", "Chest", active: false));

        async Task<string[]> Names(ClassificationCreateFilteredQueryArgs args) =>
            (await Manager.CreateFilteredQuery(args)).Value.Select(x => x.Name!).OrderBy(x => x).ToArray();

        // "  head ct " is trimmed and compared without case, so it matches " Head CT ".
        Assert.Equal([" Head CT "], await Names(new() { Name = "  head ct " }));
        // " ch" becomes "ch", which matches CH but not HC1.
        Assert.Equal(["Chest"], await Names(new() { Code = " ch" }));
        Assert.Equal(["Chest"], await Names(new() { IsActive = false }));
        // "C" appears in both names, so it matches both. IsActive true then removes the inactive
        // Chest.
        Assert.Equal([" Head CT "], await Names(new() { Name = "C", IsActive = true }));
        // With no criteria, inactive classifications are included, unlike in GetQueryableAsync.
        Assert.Equal([" Head CT ", "Chest"], await Names(new()));
    }

    [Fact]
    public async Task A_taken_code_or_name_fails_410_on_create_and_update()
    {
        await Manager.CreateAsync(New("HC1", "Head"));
        var chest = (await Manager.CreateAsync(New("CH", "Chest"))).Value;

        Assert.Equal("Classification with code 'HC1' already exists", (await Manager.CreateAsync(New("HC1", "Other"))).Errors[0].Message);
        Assert.Equal("Classification with name 'Head' already exists", (await Manager.CreateAsync(New("X", "Head"))).Errors[0].Message);
        // Updates are checked against other classifications, with the same messages as on create.
        Assert.Equal("Classification with code 'HC1' already exists", (await Manager.UpdateAsync(chest, new UpdateClassificationArgs { Code = "HC1" })).Errors[0].Message);
        Assert.Equal("Classification with name 'Head' already exists", (await Manager.UpdateAsync(chest, new UpdateClassificationArgs { Name = "Head" })).Errors[0].Message);
        Assert.Equal(2, (await Manager.GetAllQueryableAsync()).Value.Count());
        // The rejected update left Chest's code as CH.
        Assert.Equal("CH", (await GetInNewScope<IClassificationManager>().GetAsync(chest.Id)).Value.Code);
    }

    [Fact]
    public async Task Update_patches_only_the_given_values()
    {
        var chest = (await Manager.CreateAsync(New("CH", "Chest"))).Value;

        // Code is omitted and keeps CH, while the name and the active flag change.
        Assert.True((await Manager.UpdateAsync(chest, new UpdateClassificationArgs { Name = "Thorax", IsActive = false })).IsSuccess);

        var stored = (await GetInNewScope<IClassificationManager>().GetAsync(chest.Id)).Value;
        Assert.Equal(("CH", "Thorax", false), (stored.Code, stored.Name, stored.IsActive));
        var updated = Assert.Single(Events.Of<ClassificationUpdatedLocalEto>());
        Assert.Equal((chest.Id, "Thorax"), (updated.ClassificationId, updated.ClassificationName));
    }

    [Fact]
    public async Task Delete_removes_the_classification_and_a_missing_id_fails_411()
    {
        var chest = (await Manager.CreateAsync(New("CH", "Chest"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(chest.Id)).IsSuccess);

        // An unknown id gives a failed result with this message. Only the successful delete raised
        // an event.
        Assert.Equal($"Classification {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IClassificationManager>().GetAsync(chest.Id));
        Assert.Equal(chest.Id, Assert.Single(Events.Of<ClassificationDeletedLocalEto>()).ClassificationId);
    }
}
