/*
 * Drives the modality manager through the main operations: creation with an optional room and
 * questionnaire, lookups by id, name and filter, and uniqueness checks on code, name and common
 * name. It also covers partial updates, deletion, blanking of the questionnaire and rewriting of
 * the embedded branch and room copies. The last test reads modality groups through their own
 * manager. NewModality builds each modality with defaults the assertions rely on, and reads go
 * through a fresh scope wherever the test needs saved state.
 */
using Melteria.Masterdata.Args.Modality;
using Melteria.Masterdata.Args.Shared;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Modality;
using Melteria.Masterdata.ModalityGroup;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ModalityTests : MasterdataTestBase
{
    /// <summary>
    /// Fixed ids let the copies be rewritten by id and let the questionnaire listing be compared
    /// with FileId.
    /// </summary>
    private static readonly Guid BranchId = Guid.NewGuid(), RoomId = Guid.NewGuid(), FileId = Guid.NewGuid();

    private IModalityManager Manager => GetRequiredService<IModalityManager>();

    /// <summary>
    /// Name defaults to the code plus " name", so CT1 becomes "CT1 name". The branch is called Main
    /// when no branchId is given and Other otherwise, which lets a test tell the two branch copies
    /// apart.
    /// </summary>
    private static ModalityEntity NewModality(string code, string? commonName = null, bool room = false,
        bool questionnaire = false, bool active = true, string? name = null, Guid? branchId = null) => ModalityEntity.Create(new CreateModalityArgs
    {
        Id = Guid.NewGuid(), Code = code, Name = name ?? code + " name", CommonName = commonName, IsActive = active,
        Group = new ValueObjectArgs { Id = Guid.NewGuid(), Name = "CT" }, PatientMaxWeight = 150,
        Branch = new ValueObjectArgs { Id = branchId ?? BranchId, Code = "B1", Name = branchId == null ? "Main" : "Other" },
        Room = room ? new ValueObjectArgs { Id = RoomId, Code = "R1", Name = "Room 1" } : null,
        modalityQuestionerValueObject = questionnaire
            ? new ModalityQuestionerArgs { FileId = FileId, FileName = "q.pdf", FilePath = "/q" } : null
    });

    [Fact]
    public async Task Create_get_and_query_modalities()
    {
        var ct = (await Manager.CreateAsync(NewModality("CT1", "Scanner", room: true, questionnaire: true))).Value;
        // US1 is inactive, which decides the query counts below.
        await Manager.CreateAsync(NewModality("US1", active: false));

        var stored = (await GetInNewScope<IModalityManager>().GetAsync(ct.Id)).Value;
        Assert.Equal(("CT", "Main", "Room 1", "q.pdf"),
            (stored.Group.ModalityGroupName, stored.Branch.BranchName, stored.Room.RoomName, stored.modalityQuestionerValueObject.FileName));
        Assert.Equal(ct.Id, (await Manager.GetModalityByNameAsync("CT1 name")).Value.Id);
        // Only ct has a room, so filtering on its room copy gives one modality.
        var inRoom = new ModalityCreateFilteredQueryArgs { modalityRoom = ct.Room };
        Assert.Equal(ct.Id, Assert.Single((await Manager.CreateFilteredQuery(inRoom)).Value).Id);
        // An empty filter returns both modalities, inactive US1 included, while GetQueryableAsync
        // below returns only the active ct.
        Assert.Equal(2, (await Manager.CreateFilteredQuery(new ModalityCreateFilteredQueryArgs())).Value.Count());
        Assert.Equal(ct.Id, Assert.Single((await Manager.GetQueryableAsync()).Value).Id);
        Assert.Equal(ct.Id, Events.Of<ModalityCreatedLocalEto>().First().ModalityId);
    }

    [Fact]
    public async Task Create_rejects_a_taken_code_name_or_common_name_410()
    {
        await Manager.CreateAsync(NewModality("CT1", "Scanner"));
        var sameName = NewModality("CT2", name: "CT1 name");

        // CT1 repeats both the code and the name of the stored modality, yet the message names the
        // code, so the code is reported first.
        Assert.Equal("Modality with code 'CT1' already exists", (await Manager.CreateAsync(NewModality("CT1"))).Errors[0].Message);
        Assert.Equal("Modality with name 'CT1 name' already exists", (await Manager.CreateAsync(sameName)).Errors[0].Message);
        // CT3 differs in code and name but repeats the common name Scanner, and it fails on that
        // alone; the Single check shows no failed create was stored.
        Assert.True((await Manager.CreateAsync(NewModality("CT3", "Scanner"))).IsFailed);
        Assert.Single((await Manager.CreateFilteredQuery(new ModalityCreateFilteredQueryArgs())).Value);
    }

    [Fact]
    public async Task Modalities_without_a_common_name_can_be_created_one_after_another()
    {
        // Two modalities with no common name do not clash with each other.
        Assert.True((await Manager.CreateAsync(NewModality("CT1"))).IsSuccess);
        Assert.True((await Manager.CreateAsync(NewModality("CT2"))).IsSuccess);
    }

    [Fact]
    public async Task Update_patches_and_a_null_room_or_questionnaire_clears_it()
    {
        var ct = (await Manager.CreateAsync(NewModality("CT1", "Scanner", room: true, questionnaire: true))).Value;
        await Manager.CreateAsync(NewModality("US1"));

        // US1 is already taken, so changing the code to it fails.
        Assert.True((await Manager.UpdateAsync(ct, new UpdateModalityArgs { Code = "US1" })).IsFailed);
        // The args give only Name and PatientMaxWeight. The read shows code, common name, branch
        // and group kept, while room and questionnaire became null.
        Assert.True((await Manager.UpdateAsync(ct, new UpdateModalityArgs { Name = "CT new", PatientMaxWeight = 200 })).IsSuccess);

        var stored = (await GetInNewScope<IModalityManager>().GetAsync(ct.Id)).Value;
        Assert.Equal(("CT1", "CT new", "Scanner", 200m, "Main", "CT"),
            (stored.Code, stored.Name, stored.CommonName, stored.PatientMaxWeight, stored.Branch.BranchName, stored.Group.ModalityGroupName));
        Assert.Null(stored.Room);
        Assert.Null(stored.modalityQuestionerValueObject);
        // One updated event is recorded, so the failed update raised none.
        Assert.Equal(ct.Id, Assert.Single(Events.Of<ModalityUpdatedLocalEto>()).ModalityId);
    }

    [Fact]
    public async Task Delete_hides_the_modality_and_missing_ones_fail_411()
    {
        var ct = (await Manager.CreateAsync(NewModality("CT1"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(ct.Id)).IsSuccess);

        Assert.Equal($"Modality {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        Assert.Equal("Modality CT1 name was not found", (await Manager.GetModalityByNameAsync("CT1 name")).Errors[0].Message);
        // After deletion GetAsync returns a failed result rather than throwing, and the lookup by
        // name above fails too.
        Assert.True((await GetInNewScope<IModalityManager>().GetAsync(ct.Id)).IsFailed);
        Assert.Equal(ct.Id, Assert.Single(Events.Of<ModalityDeletedLocalEto>()).ModalityId);
    }

    [Fact]
    public async Task Questionnaire_file_ids_are_listed_and_a_questionnaire_is_blanked()
    {
        var ct = (await Manager.CreateAsync(NewModality("CT1", questionnaire: true))).Value;
        var us = (await Manager.CreateAsync(NewModality("US1"))).Value;
        var manager = GetRequiredService<ModalityManager>();

        // Only ct has a questionnaire, so asking for both ids lists its FileId once.
        Assert.Equal([FileId], await manager.GetQuestionerFileIdsAsync([ct.Id, us.Id]));
        // Returns true when a questionnaire was blanked and false for US1, which has none.
        Assert.True(await manager.RemoveModalityQuestionerValueObjectAsync(ct.Id));
        Assert.False(await manager.RemoveModalityQuestionerValueObjectAsync(us.Id));

        var stored = (await GetInNewScope<IModalityManager>().GetAsync(ct.Id)).Value.modalityQuestionerValueObject;
        // The questionnaire object stays in place but its fields are blanked, and the listing
        // below no longer returns its id.
        Assert.Equal((Guid.Empty, "", ""), (stored.FileId, stored.FileName, stored.FilePath));
        Assert.Empty(await GetInNewScope<ModalityManager>().GetQuestionerFileIdsAsync([ct.Id, us.Id]));
    }

    [Fact]
    public async Task Branch_and_room_copies_are_rewritten()
    {
        var ct = (await Manager.CreateAsync(NewModality("CT1", room: true))).Value;
        var other = (await Manager.CreateAsync(NewModality("US1", branchId: Guid.NewGuid()))).Value;

        // Rewrites the branch copy only where its id is BranchId, so the Other branch on the
        // second modality keeps its name.
        Assert.True((await Manager.UpdateBranchValueObjectAsync(new ModalityValueObjectArgs { Id = BranchId, Code = "B9", Name = "Renamed" })).IsSuccess);
        Assert.True((await Manager.UpdateRoomValueObjectAsync(new ModalityValueObjectArgs { Id = RoomId, Code = "R9", Name = "Room 9" })).IsSuccess);

        var reader = GetInNewScope<IModalityManager>();
        var stored = (await reader.GetAsync(ct.Id)).Value;
        Assert.Equal(("B9", "Renamed", "R9", "Room 9"), (stored.Branch.BranchCode, stored.Branch.BranchName, stored.Room.RoomCode, stored.Room.RoomName));
        Assert.Equal("Other", (await reader.GetAsync(other.Id)).Value.Branch.BranchName);
    }

    [Fact]
    public async Task Modality_groups_are_read_one_by_one_and_listed()
    {
        var ct = ModalityGroupEntity.Create(Guid.NewGuid(), "CT");
        // Groups are inserted straight through the repository and read back through the group
        // manager from a fresh scope.
        await GetRequiredService<IRepository<ModalityGroupEntity, Guid>>().InsertManyAsync([ct, ModalityGroupEntity.Create(Guid.NewGuid(), "US")]);
        var manager = GetInNewScope<IModalityGroupManager>();

        Assert.Equal("CT", (await manager.GetAsync(ct.Id)).Value.Name);
        Assert.True((await manager.GetAsync(Guid.NewGuid())).IsFailed);
        // Names are sorted before the comparison, since the query's order is not asserted.
        Assert.Equal(["CT", "US"], (await manager.GetQueryableAsync()).Value.Select(x => x.Name).OrderBy(x => x).ToList());
    }
}
