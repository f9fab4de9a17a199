/*
 * Tests the main price list manager: create with unique code and name, filtered queries, updates
 * that write one log entry per changed property, activation toggles and deletion. CreateAsync
 * wraps MainPriceListEntity.Create with a fixed note and unwraps the value. Logs are read both
 * through a manager query and through the entity's MainPriceListLogs collection. Published events
 * are checked through Events.Of.
 */
using Melteria.Masterdata.Args.MainPriceList;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs.MainPriceList;
using Melteria.Masterdata.MainPriceList;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class MainPriceListTests : MasterdataTestBase
{
    private IMainPriceListManager Manager => GetRequiredService<IMainPriceListManager>();

    private async Task<MainPriceListEntity> CreateAsync(string code, string name, bool active = true)
        => (await Manager.CreateAsync(MainPriceListEntity.Create(new CreateMainPriceListArgs
        {
            Id = Guid.NewGuid(), Code = code, Name = name, Note = "note", ActiveStatus = active
        }))).Value;

    [Fact]
    public async Task Create_get_find_by_name_and_query_lists()
    {
        var general = await CreateAsync("GEN", "General");
        await CreateAsync("VIP", "Vip list", active: false);

        var read = (await GetInNewScope<IMainPriceListManager>().GetAsync(general.Id)).Value;
        Assert.Equal(("GEN", "General", "note", true), (read.Code, read.Name, read.Note, read.ActiveStatus));
        // A lookup by the full name finds the list.
        Assert.Equal(general.Id, (await Manager.GetMainPriceListByNameAsync("General")).Value.Id);
        // "Gen", a prefix of "General" in different case, finds nothing, and the message repeats
        // the name as given.
        Assert.Equal("Main Price List Gen was not found", (await Manager.GetMainPriceListByNameAsync("Gen")).Errors[0].Message);
        // Filters trim, ignore case and match part of the value: " ge" finds only GEN, and "LIST "
        // finds "Vip list".
        Assert.Equal("GEN", Assert.Single((await Manager.CreateFilteredQuery(code: " ge")).Value).Code);
        Assert.Equal("VIP", Assert.Single((await Manager.CreateFilteredQuery(name: "LIST ")).Value).Code);
        Assert.Equal("VIP", Assert.Single((await Manager.CreateFilteredQuery(activeStatus: false)).Value).Code);
        Assert.Equal(2, (await Manager.CreateFilteredQuery()).Value.Count());
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
    }

    [Fact]
    public async Task Create_with_a_taken_code_or_name_fails_410()
    {
        await CreateAsync("GEN", "General");

        // Both the code and the name are taken here, and the error names the code.
        var code = await Manager.CreateAsync(MainPriceListEntity.Create(new CreateMainPriceListArgs { Id = Guid.NewGuid(), Code = "GEN", Name = "General" }));
        var name = await Manager.CreateAsync(MainPriceListEntity.Create(new CreateMainPriceListArgs { Id = Guid.NewGuid(), Code = "X", Name = "General" }));

        Assert.Equal("Main Price List with code 'GEN' already exists", code.Errors[0].Message);
        Assert.Equal("Main Price List with name 'General' already exists", name.Errors[0].Message);
        // Neither failed create was stored.
        Assert.Single((await Manager.GetQueryableAsync()).Value);
    }

    [Fact]
    public async Task Update_logs_each_changed_property_and_publishes_updated()
    {
        var list = await CreateAsync("GEN", "General");
        await CreateAsync("VIP", "Vip");

        // Code VIP belongs to the other list, so this update fails.
        Assert.True((await Manager.UpdateAsync(list, new UpdateMainPriceListArgs { Code = "VIP" })).IsFailed);
        // The code stays GEN, so only Name and Note count as changed.
        var result = await Manager.UpdateAsync(list, new UpdateMainPriceListArgs { Code = "GEN", Name = "Main", Note = "new" });
        // Setting the same name again adds no log entry, as the two-entry log list shows.
        await Manager.UpdateAsync(list, new UpdateMainPriceListArgs { Name = "Main" });

        Assert.True(result.IsSuccess);
        var read = (await GetInNewScope<IMainPriceListManager>().GetAsync(list.Id)).Value;
        Assert.Equal(("GEN", "Main", "new"), (read.Code, read.Name, read.Note));
        var logs = (await GetInNewScope<IMainPriceListManager>().GetMainPriceListLogListByMainPriceListIdAsync(list.Id)).Value.ToList();
        Assert.Equal(["Name updated", "Note updated"], logs.Select(l => l.ActionDescription));
        Assert.All(logs, l => Assert.Equal((list.Id, MainPriceListLogActionEnum.Updated), (l.MainPriceListId, l.Action)));
        // There are two events over three calls, and the first carries the successful update's
        // values. So the failed update published none, and the update with no change still
        // published one.
        Assert.Equal(2, Events.Of<MainPriceListUpdatedLocalEto>().Count());
        var updated = Events.Of<MainPriceListUpdatedLocalEto>().First();
        Assert.Equal((list.Id, "GEN", "Main"), (updated.MainPriceListId, updated.MainPriceListCode, updated.MainPriceListName));
    }

    [Fact]
    public async Task Deactivate_and_activate_log_and_publish_active_changed()
    {
        var list = await CreateAsync("GEN", "General");

        await Manager.DeactivateMainPriceListAsync(list);
        // Deactivation changes the passed entity right away.
        Assert.False(list.ActiveStatus);
        await Manager.ActivateMainPriceListAsync(list);
        // The test saves the entity through the repository before reading it back in another
        // scope.
        await GetRequiredService<IRepository<MainPriceListEntity, Guid>>().UpdateAsync(list);

        var read = (await GetInNewScope<IMainPriceListManager>().GetAsync(list.Id)).Value;
        Assert.True(read.ActiveStatus);
        // The logs hold the two toggles in call order.
        Assert.Equal([MainPriceListLogActionEnum.Inactivated, MainPriceListLogActionEnum.Activated], read.MainPriceListLogs.Select(l => l.Action));
        Assert.Equal([false, true], Events.Of<MainPriceListActiveChangedLocalEto>().Select(e => e.Active));
        Assert.All(Events.Of<MainPriceListActiveChangedLocalEto>(), e => Assert.Equal(list.Id, e.MainPriceListId));
    }

    [Fact]
    public async Task Delete_hides_the_list_and_a_missing_id_fails_411()
    {
        var list = await CreateAsync("GEN", "General");
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(list.Id)).IsSuccess);

        Assert.Equal($"Main Price List {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IMainPriceListManager>().GetAsync(list.Id));
        // Deletion publishes one event carrying the list id.
        Assert.Equal(list.Id, Assert.Single(Events.Of<MainPriceListDeletedLocalEto>()).MainPriceListId);
    }
}
