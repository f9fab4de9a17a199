/*
 * Tests the room manager: create and query, code and name uniqueness on create and update, delete,
 * working-time replacement, and rewriting or clearing the branch copy each room holds. Rooms come
 * from NewRoom under one shared branch id unless a test passes another. Results are checked
 * through rereads in a new scope and through the captured events.
 */
using Melteria.Masterdata.Args.Room;
using Melteria.Masterdata.Args.Shared;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Room;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class RoomTests : MasterdataTestBase
{
    /// <summary>
    /// Default branch for NewRoom; the branch rename and clear reach only rooms holding this id.
    /// </summary>
    private static readonly Guid BranchId = Guid.NewGuid();

    private RoomManager Manager => GetRequiredService<RoomManager>();

    /// <summary>
    /// The name is the code plus " name", so a duplicate code in NewRoom also duplicates the name.
    /// </summary>
    private static RoomEntity NewRoom(string code, bool active = true, Guid? branchId = null) => RoomEntity.Create(new CreateRoomArgs
    {
        Id = Guid.NewGuid(), Code = code, Name = code + " name", SecondaryLanguageName = code, Description = "", IsActive = active,
        TargetCash = 1.5f, MaxCapcityPerHour = 4, OverBookingNumber = 2,
        Branch = new ValueObjectArgs { Id = branchId ?? BranchId, Code = "B1", Name = "Main" }
    });

    [Fact]
    public async Task Create_get_and_query_rooms()
    {
        var room = (await Manager.CreateAsync(NewRoom("R1"))).Value;
        await Manager.CreateAsync(NewRoom("R2", active: false));

        var stored = (await GetInNewScope<RoomManager>().GetAsync(room.Id)).Value;
        Assert.Equal(("R1 name", 1.5f, 2, "Main"), (stored.Name, stored.TargetCash, stored.OverBookingNumber, stored.Branch.BranchName));
        // The inactive R2 is absent from GetQueryableAsync, though both creates raised an event.
        Assert.Equal(room.Id, Assert.Single((await Manager.GetQueryableAsync()).Value).Id);
        Assert.Equal(2, Events.Of<RoomCreatedLocalEto>().Count());
    }

    [Fact]
    public async Task Code_and_name_stay_unique_and_a_rejected_update_changes_nothing()
    {
        var room = (await Manager.CreateAsync(NewRoom("R1"))).Value;
        var other = (await Manager.CreateAsync(NewRoom("R2"))).Value;

        Assert.Equal("Room with code 'R1' already exists", (await Manager.CreateAsync(NewRoom("R1"))).Errors[0].Message);
        // This rejected update also carries a new description, and the reread below shows that
        // neither field was saved.
        Assert.Equal("Room with name 'R1 name' already exists",
            (await Manager.UpdateAsync(other, new UpdateRoomArgs { Name = "R1 name", Description = "changed" })).Errors[0].Message);
        Assert.True((await Manager.UpdateAsync(other, new UpdateRoomArgs { Code = "R1" })).IsFailed);
        // Giving a room its own code again is no conflict; unset fields such as OverBookingNumber
        // keep their values.
        Assert.True((await Manager.UpdateAsync(room, new UpdateRoomArgs { Code = "R1", Description = "x-ray", MaxCapcityPerHour = 6 })).IsSuccess);

        var reader = GetInNewScope<RoomManager>();
        var untouched = (await reader.GetAsync(other.Id)).Value;
        Assert.Equal(("R2", "R2 name", ""), (untouched.Code, untouched.Name, untouched.Description));
        var stored = (await reader.GetAsync(room.Id)).Value;
        Assert.Equal(("R1", "x-ray", 6, 2), (stored.Code, stored.Description, stored.MaxCapcityPerHour, stored.OverBookingNumber));
        // Only the accepted update raised an event; the two rejected ones raised none.
        Assert.Equal(room.Id, Assert.Single(Events.Of<RoomUpdatedLocalEto>()).RoomId);
    }

    [Fact]
    public async Task Delete_hides_the_room_and_a_missing_id_fails_411()
    {
        var room = (await Manager.CreateAsync(NewRoom("R1"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(room.Id)).IsSuccess);

        Assert.Equal($"Room {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        // Reading the deleted room throws rather than returning a failed result.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<RoomManager>().GetAsync(room.Id));
        Assert.Equal(room.Id, Assert.Single(Events.Of<RoomDeletedLocalEto>()).RoomId);
    }

    [Fact]
    public async Task Working_times_are_replaced_and_saved_and_removed_in_memory()
    {
        var room = (await Manager.CreateAsync(NewRoom("R1"))).Value;
        await Manager.AddWorkingTimesAsync(room, [(1, TimeSpan.FromHours(8), TimeSpan.FromHours(12))]);

        // The second add replaces day 1 with days 2 and 3, and that set is what gets saved.
        await Manager.AddWorkingTimesAsync(room, [(2, TimeSpan.FromHours(9), TimeSpan.FromHours(13)), (3, TimeSpan.FromHours(9), TimeSpan.FromHours(17))]);
        // Removal clears only the in-memory list; the reread below still finds days 2 and 3.
        await Manager.RemoveWorkingTimesAsync(room);

        Assert.Empty(room.WorkingTimes);
        var stored = (await GetInNewScope<RoomManager>().GetAsync(room.Id)).Value.WorkingTimes.OrderBy(x => x.Day).ToList();
        Assert.Equal([2, 3], stored.Select(x => x.Day));
        // Every stored working time carries the room's id and code.
        Assert.All(stored, x => Assert.Equal((room.Id, "R1"), (x.RoomId, x.RoomCode)));
        Assert.Equal(TimeSpan.FromHours(17), stored[1].End);
    }

    [Fact]
    public async Task Branch_copies_are_renamed_and_cleared()
    {
        var room = (await Manager.CreateAsync(NewRoom("R1"))).Value;
        var other = (await Manager.CreateAsync(NewRoom("R2", branchId: Guid.NewGuid()))).Value;

        // Rewrites code and name on each room with this branch id; the room on another branch
        // keeps Main.
        await Manager.UpdateRoomBranchAsync(BranchId, "B9", "Renamed");
        var renamed = (await GetInNewScope<RoomManager>().GetAsync(room.Id)).Value.Branch;
        Assert.Equal((BranchId, "B9", "Renamed"), (renamed.BranchId, renamed.BranchCode, renamed.BranchName));

        await Manager.DeleteRoomBranchAsync(BranchId);
        var reader = GetInNewScope<RoomManager>();
        var cleared = (await reader.GetAsync(room.Id)).Value.Branch;
        // Clearing sets the branch id to Guid.Empty and the code and name to empty strings.
        Assert.Equal((Guid.Empty, "", ""), (cleared.BranchId, cleared.BranchCode, cleared.BranchName));
        Assert.Equal("Main", (await reader.GetAsync(other.Id)).Value.Branch.BranchName);
    }
}
