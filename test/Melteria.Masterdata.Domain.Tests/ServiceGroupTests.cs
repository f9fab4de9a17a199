/*
 * Tests the service group manager's create, read, query, update and delete paths against storage
 * and the local events it records. Each test creates its groups through the manager and then reads
 * them back through GetInNewScope, so a check sees what was stored and not only the instance the
 * manager returned. Failures come back as results whose first error message is compared word for
 * word. Events are read from the base class's Events log, so a count of one shows that failed
 * calls published nothing.
 */
using Melteria.Masterdata.Args.ServiceGroup;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.ServiceGroup;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ServiceGroupTests : MasterdataTestBase
{
    private IServiceGroupManager Manager => GetRequiredService<IServiceGroupManager>();

    /// <summary>
    /// Builds an unsaved entity with a fresh Guid, so each call gives a distinct id and only the
    /// code and name can clash.
    /// </summary>
    private static ServiceGroupEntity New(string code, string name, bool active = true) =>
        ServiceGroupEntity.Create(new CreateServiceGroupArgs { Id = Guid.NewGuid(), Code = code, Name = name, IsActive = active });

    [Fact]
    public async Task Create_get_and_query_service_groups()
    {
        var lab = (await Manager.CreateAsync(New("LAB", "Laboratory"))).Value;
        await Manager.CreateAsync(New("RAD", "Radiology", active: false));

        var stored = (await GetInNewScope<IServiceGroupManager>().GetAsync(lab.Id)).Value;
        Assert.Equal(("LAB", "Laboratory", null), (stored.Code, stored.Name, stored.Description));
        // GetQueryableAsync yields only the active Laboratory, while GetAllQueryableAsync counts
        // the inactive RAD too, giving 2.
        Assert.Equal("Laboratory", Assert.Single((await Manager.GetQueryableAsync()).Value).Name);
        Assert.Equal(2, (await Manager.GetAllQueryableAsync()).Value.Count());
        var created = Events.Of<ServiceGroupCreatedLocalEto>().Single(e => e.ServiceGroupId == lab.Id);
        Assert.Equal(("LAB", "Laboratory"), (created.ServiceGroupCode, created.ServiceGroupName));
    }

    [Fact]
    public async Task Filtered_query_searches_q_in_the_code_or_name_chosen_by_search_by()
    {
        await Manager.CreateAsync(New("LAB", "Radiology LAB"));
        await Manager.CreateAsync(New("RAD", "Radiology", active: false));
        await Manager.CreateAsync(New("XR", "X-Ray LAB"));

        // Returns the matched codes sorted, so the checks below do not depend on storage order.
        async Task<string[]> Codes(string? searchBy, string q) =>
            (await Manager.CreateFilteredQuery(new ServiceGroupCreateFilteredQueryArgs { SearchBy = searchBy, Q = q })).Value
                .Select(x => x.Code).OrderBy(x => x).ToArray();

        // SearchBy "Code" checks only codes: "RA" matches RAD, but not LAB even though its name
        // "Radiology LAB" holds "Ra".
        Assert.Equal(["RAD"], await Codes("Code", "RA"));
        // The lower-case "name" still selects the name search, and the inactive RAD is matched, so
        // this query does not drop inactive rows.
        Assert.Equal(["LAB", "RAD"], await Codes("name", "Radio"));
        // With "codeAndName" both fields must hold Q: LAB matches, but XR fails because only its
        // name holds "LAB".
        Assert.Equal(["LAB"], await Codes("codeAndName", "LAB"));
        // Without SearchBy, Q is not applied, so "none" still returns all three.
        Assert.Equal(["LAB", "RAD", "XR"], await Codes(null, "none"));
    }

    [Fact]
    public async Task A_taken_code_or_name_fails_410_on_create_and_update()
    {
        await Manager.CreateAsync(New("LAB", "Laboratory"));
        var rad = (await Manager.CreateAsync(New("RAD", "Radiology"))).Value;

        Assert.Equal("Service Group with code 'LAB' already exists", (await Manager.CreateAsync(New("LAB", "Other"))).Errors[0].Message);
        Assert.Equal("Service Group with name 'Laboratory' already exists", (await Manager.CreateAsync(New("X", "Laboratory"))).Errors[0].Message);
        Assert.Equal("Service Group with code 'LAB' already exists", (await Manager.UpdateAsync(rad, new UpdateServiceGroupArgs { Code = "LAB" })).Errors[0].Message);
        Assert.Equal("Service Group with name 'Laboratory' already exists", (await Manager.UpdateAsync(rad, new UpdateServiceGroupArgs { Name = "Laboratory" })).Errors[0].Message);
        // The four rejected calls stored nothing, and RAD kept its code.
        Assert.Equal(2, (await Manager.GetAllQueryableAsync()).Value.Count());
        Assert.Equal("RAD", (await GetInNewScope<IServiceGroupManager>().GetAsync(rad.Id)).Value.Code);
    }

    [Fact]
    public async Task Update_patches_only_the_given_values()
    {
        var rad = (await Manager.CreateAsync(New("RAD", "Radiology"))).Value;

        // The args leave Code unset, so RAD's code must stay as it was.
        Assert.True((await Manager.UpdateAsync(rad, new UpdateServiceGroupArgs { Name = "Imaging", IsActive = false })).IsSuccess);

        var stored = (await GetInNewScope<IServiceGroupManager>().GetAsync(rad.Id)).Value;
        Assert.Equal(("RAD", "Imaging", false), (stored.Code, stored.Name, stored.IsActive));
        var updated = Assert.Single(Events.Of<ServiceGroupUpdatedLocalEto>());
        Assert.Equal((rad.Id, "Imaging"), (updated.ServiceGroupId, updated.ServiceGroupName));
    }

    [Fact]
    public async Task Delete_removes_the_service_group_and_a_missing_id_fails_411()
    {
        var rad = (await Manager.CreateAsync(New("RAD", "Radiology"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(rad.Id)).IsSuccess);

        // An unknown id gives a failed result, while GetAsync on the deleted id throws instead.
        Assert.Equal($"Service Group {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IServiceGroupManager>().GetAsync(rad.Id));
        Assert.Equal(rad.Id, Assert.Single(Events.Of<ServiceGroupDeletedLocalEto>()).ServiceGroupId);
    }
}
