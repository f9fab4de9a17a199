/*
 * Exercises the additional-info manager through create, batch create, read, several queries,
 * update, batch update and batch delete. Each test writes through Manager and reads back with
 * GetInNewScope, so the assertions see what was stored and not the instance the test still holds.
 * New and Update supply fixed names, regexes and obligatoriness levels, and the expected values in
 * the assertions come straight from them. Local events raised by the manager are read from the
 * base class's Events collection.
 */
using Melteria.Masterdata.AdditionalInfo;
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs.AdditionalInfo;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class AdditionalInfoTests : MasterdataTestBase
{
    private IAdditionalInfoManager Manager => GetRequiredService<IAdditionalInfoManager>();

    /// <summary>
    /// Two type ids shared by the class. New uses Mobile by default and names the type "Email" only
    /// when Email is passed.
    /// </summary>
    private static readonly Guid Mobile = Guid.NewGuid(), Email = Guid.NewGuid();

    /// <summary>
    /// Every entity built here is Mandatory and has no validation regex. The owner code defaults to
    /// "B".
    /// </summary>
    private static AdditionalInfoEntity New(string value, Guid owner, string ownerCode = "B", Guid? type = null) => AdditionalInfoEntity.Create(new CreateAdditionalInfoArgs
    {
        Id = Guid.NewGuid(), AdditionalInfoValue = value, EntityTypeId = owner, EntityType = ownerCode, AdditionalInfoTypeId = type ?? Mobile,
        AdditionalInfoTypeName = type == Email ? "Email" : "Mobile", ValidationRegex = null, Obligatoriness = ObligatorinessEnum.Mandatory
    });

    /// <summary>
    /// Each owner-code field gets its own level so a test can tell which one was used: user
    /// Optional, branch Conditional, the other three NotUsed.
    /// </summary>
    private static UpdateAdditionalInfoArgs Update(string? name = "Cell", string? regex = "^[0-9]+$") => new()
    {
        AdditionalInfoTypeName = name, ValidationRegex = regex, UserObligatoriness = ObligatorinessEnum.Optional,
        PatientObligatoriness = ObligatorinessEnum.NotUsed, BranchObligatoriness = ObligatorinessEnum.Conditional,
        RegisterationObligatoriness = ObligatorinessEnum.NotUsed, ProviderObligatoriness = ObligatorinessEnum.NotUsed
    };

    [Fact]
    public async Task Create_get_and_query_values()
    {
        Guid branch = Guid.NewGuid(), user = Guid.NewGuid();
        var created = (await Manager.CreateAsync(New("01000000000", branch))).Value;
        await Manager.CreateManyAsync([New("a@b.c", branch, type: Email), New("01111111111", user, "U")]);

        var stored = (await GetInNewScope<IAdditionalInfoManager>().GetAsync(created.Id)).Value;
        Assert.Equal(("01000000000", branch, "B", Mobile, "Mobile", ObligatorinessEnum.Mandatory),
            (stored.AdditionalInfoValue, stored.EntityTypeId, stored.EntityType, stored.AdditionalInfoType.AdditionalInfoTypeId,
             stored.AdditionalInfoType.AdditionalInfoTypeName, stored.AdditionalInfoType.Obligatoriness));
        // Two of the three values belong to branch. A null owner id applies no owner filter, so
        // all three come back.
        Assert.Equal(2, (await Manager.CreateFilteredQueryAsync(branch)).Value.Count());
        Assert.Equal(3, (await Manager.CreateFilteredQueryAsync(null)).Value.Count());
        Assert.Equal(3, (await Manager.GetQueryableAsync()).Value.Count());
        Assert.Equal("a@b.c", Assert.Single((await Manager.GetListByAdditionalInfoTypeIdAsync(Email)).Value).AdditionalInfoValue);
    }

    [Fact]
    public async Task Create_of_a_value_already_stored_fails_410_but_create_many_does_not_check()
    {
        await Manager.CreateAsync(New("Street 1", Guid.NewGuid()));

        // The duplicate check goes by value alone: the owner id and owner code differ here, yet
        // the create still fails.
        var result = await Manager.CreateAsync(New("Street 1", Guid.NewGuid(), "I"));
        await Manager.CreateManyAsync([New("Street 1", Guid.NewGuid())]);

        Assert.Equal("AdditionalInfo with value 'Street 1' already exists", result.Errors[0].Message);
        // Two rows remain, from the first create and the unchecked batch insert. The rejected
        // create stored nothing.
        Assert.Equal(2, (await GetInNewScope<IAdditionalInfoManager>().GetQueryableAsync()).Value.Count());
    }

    [Fact]
    public async Task Update_rewrites_the_stored_copy_of_the_type_and_publishes()
    {
        var owner = Guid.NewGuid();
        var info = (await Manager.CreateAsync(New("01000000000", owner))).Value;

        await Manager.UpdateAsync(info, Update());
        // Null name and regex leave the stored values as they were. The stored copy is Conditional
        // because the owner code is "B", which takes BranchObligatoriness.
        await Manager.UpdateAsync(info, Update(name: null, regex: null));

        var copy = (await GetInNewScope<IAdditionalInfoManager>().GetAsync(info.Id)).Value.AdditionalInfoType;
        Assert.Equal(("Cell", "^[0-9]+$", ObligatorinessEnum.Conditional), (copy.AdditionalInfoTypeName, copy.ValidationRegex, copy.Obligatoriness));
        var published = Events.Of<AdditionalInfoUpdatedLocalEto>().ToList();
        // One event per UpdateAsync call. The second event, from the call with nulls, still
        // carries "Cell" and the old regex.
        Assert.Equal(2, published.Count);
        Assert.Equal((owner, Mobile, "B", "Cell", "^[0-9]+$", ObligatorinessEnum.Conditional), (published[1].EntityId,
            published[1].AdditionalInfoTypeId, published[1].EntityType, published[1].Name, published[1].ValidationRegex, published[1].Obligatoriness));
    }

    [Fact]
    public async Task Update_many_rewrites_every_copy_of_one_type_by_owner_code()
    {
        // Three Mobile values owned under codes U, B and X, plus one Email value that the batch
        // update must not touch.
        await Manager.CreateManyAsync([New("1", Guid.NewGuid(), "U"), New("2", Guid.NewGuid(), "B"), New("3", Guid.NewGuid(), "X"),
            New("a@b.c", Guid.NewGuid(), "U", Email)]);

        Assert.True((await Manager.UpdateManyAsync(Mobile, Update())).IsSuccess);

        var stored = (await GetInNewScope<IAdditionalInfoManager>().GetQueryableAsync()).Value.ToList()
            .ToDictionary(x => x.AdditionalInfoValue, x => (x.AdditionalInfoType.AdditionalInfoTypeName, x.AdditionalInfoType.Obligatoriness));
        Assert.Equal(("Cell", ObligatorinessEnum.Optional), stored["1"]);
        Assert.Equal(("Cell", ObligatorinessEnum.Conditional), stored["2"]);
        // "X" matches none of the five obligatoriness fields, so the level stays Mandatory while
        // the name is still rewritten.
        Assert.Equal(("Cell", ObligatorinessEnum.Mandatory), stored["3"]);
        Assert.Equal(("Email", ObligatorinessEnum.Mandatory), stored["a@b.c"]);
        // The batch update publishes no update event.
        Assert.Empty(Events.Of<AdditionalInfoUpdatedLocalEto>());
    }

    [Fact]
    public async Task Delete_many_removes_the_given_values()
    {
        var owner = Guid.NewGuid();
        var kept = (await Manager.CreateAsync(New("1", owner))).Value;
        // CreateManyAsync returns the stored entities, and they are passed straight to
        // DeleteManyAsync.
        var removed = (await Manager.CreateManyAsync([New("2", owner), New("3", owner)])).Value;

        await Manager.DeleteManyAsync(removed);

        Assert.Equal(kept.Id, Assert.Single((await GetInNewScope<IAdditionalInfoManager>().CreateFilteredQueryAsync(owner)).Value).Id);
        // A removed id makes GetAsync throw rather than return a failed result.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IAdditionalInfoManager>().GetAsync(removed[0].Id));
    }
}
