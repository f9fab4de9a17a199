/*
 * Runs the performer and procedure schedule managers through creation, duplicate checks, updates,
 * deletion and bulk replacement against the test database. Both tests follow the same script. They
 * create two one-hour slots on day 1 for one modality, hit a clash on the same start, and add a
 * slot for a second modality that the later replacement must leave alone. Reads after each write
 * go through a manager from a fresh scope, so they see what was saved rather than the instances
 * the test holds. The base class builds a new database for every test instance, so the static ids
 * can repeat across tests.
 */
using Melteria.Masterdata.Args.ModalityPerformerSchedule;
using Melteria.Masterdata.Args.ModalityProcedureSchedule;
using Melteria.Masterdata.ModalityPerformerSchedule;
using Melteria.Masterdata.ModalityProcedureSchedule;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ModalityScheduleTests : MasterdataTestBase
{
    /// <summary>
    /// ModalityId holds the slots that the replacement rewrites, and OtherModality gets one slot
    /// that must survive it; Who fills both the physician id and the service id.
    /// </summary>
    private static readonly Guid ModalityId = Guid.NewGuid(), OtherModality = Guid.NewGuid(), Who = Guid.NewGuid();
    private static readonly TimeSpan Eight = TimeSpan.FromHours(8), Nine = TimeSpan.FromHours(9);

    /// <summary>
    /// Builds a one-hour slot on day 1: Eight gives 08:00 to 09:00 and Nine gives 09:00 to 10:00,
    /// so the two touch but share no start.
    /// </summary>
    private static ModalityPerformerScheduleEntity Performer(TimeSpan start, Guid? modalityId = null) =>
        ModalityPerformerScheduleEntity.Create(new CreateModalityPerformerScheduleArgs
        {
            Id = Guid.NewGuid(), ModalityId = modalityId ?? ModalityId, PerformingPhysicianId = Who, PerformerName = "Dr A",
            Day = 1, Start = start, End = start + TimeSpan.FromHours(1), MaxCapacityPerDay = 5
        });

    private static ModalityProcedureScheduleEntity Procedure(TimeSpan start, Guid? modalityId = null) =>
        ModalityProcedureScheduleEntity.Create(new CreateModalityProcedureScheduleArgs
        {
            Id = Guid.NewGuid(), ModalityId = modalityId ?? ModalityId, ServiceId = Who, ServiceName = "MRI",
            Day = 1, Start = start, End = start + TimeSpan.FromHours(1), MaxCapacityPerHour = 3
        });

    [Fact]
    public async Task Performer_schedules_are_created_updated_deleted_and_replaced()
    {
        var manager = GetRequiredService<ModalityPerformerScheduleManager>();
        var eight = (await manager.CreateAsync(Performer(Eight))).Value;
        var nine = (await manager.CreateAsync(Performer(Nine))).Value;

        // Same modality, day and start as eight fails with a message that names only the day,
        // while nine, on the same day with another start, was accepted.
        Assert.Equal("PerformerSchedule with day '1' already exists", (await manager.CreateAsync(Performer(Eight))).Errors[0].Message);
        // A clashing update fails, and the read below shows that neither its start nor its name
        // reached the stored row.
        Assert.True((await manager.UpdateAsync(nine, new UpdateModalityPerformerScheduleArgs { Start = Eight, PerformerName = "Dr B" })).IsFailed);
        // Same start as eight but on OtherModality; the Single check at the end shows this slot
        // was stored.
        await manager.CreateAsync(Performer(Eight, OtherModality));
        var stored = (await GetInNewScope<ModalityPerformerScheduleManager>().GetAsync(nine.Id)).Value;
        Assert.Equal((Nine, "Dr A"), (stored.Start, stored.PerformerName));
        Assert.True((await manager.UpdateAsync(nine, new UpdateModalityPerformerScheduleArgs { MaxCapacityPerDay = 8 })).IsSuccess);
        Assert.Equal(8, (await GetInNewScope<ModalityPerformerScheduleManager>().GetAsync(nine.Id)).Value.MaxCapacityPerDay);

        var missing = Guid.NewGuid();
        // A missing id gives a failed result, but reading a deleted row below throws
        // EntityNotFoundException instead.
        Assert.Equal($"PerformerSchedule {missing} was not found", (await manager.DeleteAsync(missing)).Errors[0].Message);
        Assert.True((await manager.DeleteAsync(eight.Id)).IsSuccess);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<ModalityPerformerScheduleManager>().GetAsync(eight.Id));

        // The replacement rows carry new ids, so the absence of nine.Id afterwards proves the old
        // rows were removed rather than matched.
        await manager.ReplaceForModalityAsync(ModalityId, [Performer(Eight), Performer(Nine)]);
        var rows = (await GetInNewScope<ModalityPerformerScheduleManager>().GetQueryableAsync()).Value.ToList();
        Assert.Equal(2, rows.Count(x => x.ModalityId == ModalityId));
        Assert.DoesNotContain(rows, x => x.Id == nine.Id);
        Assert.Single(rows, x => x.ModalityId == OtherModality);
    }

    [Fact]
    public async Task Procedure_schedules_are_created_updated_deleted_and_replaced()
    {
        var manager = GetRequiredService<ModalityProcedureScheduleManager>();
        var eight = (await manager.CreateAsync(Procedure(Eight))).Value;
        var nine = (await manager.CreateAsync(Procedure(Nine))).Value;

        Assert.Equal("ProcedureSchedule with day '1' already exists", (await manager.CreateAsync(Procedure(Eight))).Errors[0].Message);
        Assert.True((await manager.UpdateAsync(nine, new UpdateModalityProcedureScheduleArgs { Start = Eight, ServiceName = "CT" })).IsFailed);
        await manager.CreateAsync(Procedure(Eight, OtherModality));
        var stored = (await GetInNewScope<ModalityProcedureScheduleManager>().GetAsync(nine.Id)).Value;
        Assert.Equal((Nine, "MRI"), (stored.Start, stored.ServiceName));
        Assert.True((await manager.UpdateAsync(nine, new UpdateModalityProcedureScheduleArgs { MaxCapacityPerHour = 4 })).IsSuccess);
        Assert.Equal(4, (await GetInNewScope<ModalityProcedureScheduleManager>().GetAsync(nine.Id)).Value.MaxCapacityPerHour);

        var missing = Guid.NewGuid();
        Assert.Equal($"ProcedureSchedule {missing} was not found", (await manager.DeleteAsync(missing)).Errors[0].Message);
        Assert.True((await manager.DeleteAsync(eight.Id)).IsSuccess);

        // An empty list clears every slot of ModalityId, leaving only the OtherModality slot.
        await manager.ReplaceForModalityAsync(ModalityId, []);
        var rows = (await GetInNewScope<ModalityProcedureScheduleManager>().GetQueryableAsync()).Value.ToList();
        Assert.Equal(OtherModality, Assert.Single(rows).ModalityId);
    }
}
