/*
 * Tests the body-part manager: create and read back, the active-only and unfiltered queries, code
 * and name uniqueness, partial update, and delete. GetQueryableAsync and an empty filtered query
 * return only active parts, while GetAllQueryableAsync also returns inactive ones. The create,
 * update and delete tests check the local events the manager raises, read from Events.
 */
using Melteria.Masterdata.Args.BodyPart;
using Melteria.Masterdata.BodyPart;
using Melteria.Masterdata.LocalEventArgs;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class BodyPartTests : MasterdataTestBase
{
    private IBodyPartManager Manager => GetRequiredService<IBodyPartManager>();

    private static BodyPartEntity New(string code, string name, bool active = true) =>
        BodyPartEntity.Create(new CreateBodyPartArgs { Id = Guid.NewGuid(), Code = code, Name = name, IsActive = active });

    [Fact]
    public async Task Create_get_and_query_body_parts()
    {
        var knee = (await Manager.CreateAsync(New("K", "Knee"))).Value;
        // Hip is inactive, so only Knee appears in the active-only queries.
        await Manager.CreateAsync(New("H", "Hip", active: false));

        var stored = (await GetInNewScope<IBodyPartManager>().GetAsync(knee.Id)).Value;
        Assert.Equal(("K", "Knee"), (stored.Code, stored.Name));
        Assert.Equal("Knee", Assert.Single((await Manager.GetQueryableAsync()).Value).Name);
        Assert.Equal("Knee", Assert.Single((await Manager.CreateFilteredQuery(new BodyPartCreateFilteredQueryArgs())).Value).Name);
        Assert.Equal(2, (await Manager.GetAllQueryableAsync()).Value.Count());
        var created = Events.Of<BodyPartCreatedLocalEto>().Single(e => e.BodyPartId == knee.Id);
        Assert.Equal(("K", "Knee"), (created.BodyPartCode, created.BodyPartName));
    }

    [Fact]
    public async Task A_taken_code_or_name_fails_410_on_create_and_update()
    {
        await Manager.CreateAsync(New("K", "Knee"));
        var hip = (await Manager.CreateAsync(New("H", "Hip"))).Value;

        Assert.Equal("Body Part with code 'K' already exists", (await Manager.CreateAsync(New("K", "Other"))).Errors[0].Message);
        Assert.Equal("Body Part with name 'Knee' already exists", (await Manager.CreateAsync(New("X", "Knee"))).Errors[0].Message);
        // On update, uniqueness is checked against other parts as well, with the same messages as
        // on create.
        Assert.Equal("Body Part with code 'K' already exists", (await Manager.UpdateAsync(hip, new UpdateBodyPartArgs { Code = "K" })).Errors[0].Message);
        Assert.Equal("Body Part with name 'Knee' already exists", (await Manager.UpdateAsync(hip, new UpdateBodyPartArgs { Name = "Knee" })).Errors[0].Message);
        // The four rejected calls stored nothing and changed nothing.
        Assert.Equal(2, (await Manager.GetAllQueryableAsync()).Value.Count());
        Assert.Equal("H", (await GetInNewScope<IBodyPartManager>().GetAsync(hip.Id)).Value.Code);
    }

    [Fact]
    public async Task Update_patches_only_the_given_values()
    {
        var hip = (await Manager.CreateAsync(New("H", "Hip"))).Value;

        // Only Name and Description are given, so Code and IsActive keep their stored values.
        Assert.True((await Manager.UpdateAsync(hip, new UpdateBodyPartArgs { Name = "Pelvis", Description = "lower" })).IsSuccess);

        var stored = (await GetInNewScope<IBodyPartManager>().GetAsync(hip.Id)).Value;
        Assert.Equal(("H", "Pelvis", "lower", true), (stored.Code, stored.Name, stored.Description, stored.IsActive));
        var updated = Assert.Single(Events.Of<BodyPartUpdatedLocalEto>());
        Assert.Equal((hip.Id, "Pelvis"), (updated.BodyPartId, updated.BodyPartName));
    }

    [Fact]
    public async Task Delete_removes_the_body_part_and_a_missing_id_fails_411()
    {
        var hip = (await Manager.CreateAsync(New("H", "Hip"))).Value;
        var missing = Guid.NewGuid();

        // DeleteAsync returns a result object. An unknown id fails with a message rather than
        // throwing.
        Assert.True((await Manager.DeleteAsync(hip.Id)).IsSuccess);

        Assert.Equal($"Body Part {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IBodyPartManager>().GetAsync(hip.Id));
        // Only the successful delete raised an event.
        Assert.Equal(hip.Id, Assert.Single(Events.Of<BodyPartDeletedLocalEto>()).BodyPartId);
    }
}
