/*
 * Manages performer schedules with one rule: no two rows may share modality, performer, day and
 * start time. Create and update check that key before touching the repository and report a clash
 * as a failed Result with localized code 410; deleting a missing id yields code 411.
 * ReplaceForModalityAsync bulk-replaces a modality's rows and skips the duplicate check.
 */
namespace Melteria.Masterdata.ModalityPerformerSchedule;

using FluentResults;
using Melteria.Masterdata.Args.ModalityPerformerSchedule;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

public class ModalityPerformerScheduleManager : DomainService
{
    private readonly IRepository<ModalityPerformerScheduleEntity, Guid> Repository;
    private readonly IStringLocalizer<MasterdataResource> Localizer;
    public ModalityPerformerScheduleManager(IRepository<ModalityPerformerScheduleEntity, Guid> repository, IStringLocalizer<MasterdataResource> localizer)
    {
        Repository = repository;
        Localizer = localizer;
    }
    /// <summary>
    /// Unlike ModalityGroupManager, repository exceptions such as a missing id are not caught and
    /// propagate to the caller.
    /// </summary>
    public async Task<Result<ModalityPerformerScheduleEntity>> GetAsync(Guid id)
    => Result.Ok(await Repository.GetAsync(id));

    public async Task<Result<IQueryable<ModalityPerformerScheduleEntity>>> GetQueryableAsync()
       => Result.Ok(await Repository.GetQueryableAsync());

    public async Task<Result<ModalityPerformerScheduleEntity>> CreateAsync(ModalityPerformerScheduleEntity entity)
    {
        // default for Guid? is null, so no row is excluded; any existing row with the same four
        // values blocks the insert.
        if (await IsDuplicate(entity.ModalityId, entity.PerformingPhysicianId, entity.Day, entity.Start, default))
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "PerformerSchedule", $"day '{entity.Day}'"]);

        await Repository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    /// <summary>
    /// ModalityId is never changed. Null args keep current values: with args.Day null, entity.Day 2
    /// and args.Start 09:00, the check looks for another row on day 2 at 09:00. Changing only End,
    /// name or capacity can fail only if another row already shares the key.
    /// </summary>
    public async Task<Result<ModalityPerformerScheduleEntity>> UpdateAsync(ModalityPerformerScheduleEntity entity, UpdateModalityPerformerScheduleArgs args)
    {
        // Checked on the merged values before any change, excluding the entity itself so an
        // unchanged update does not fail; a rejected update leaves the entity untouched.
        if (await IsDuplicate(entity.ModalityId, args.PerformingPhysicianId ?? entity.PerformingPhysicianId, args.Day ?? entity.Day, args.Start ?? entity.Start, entity.Id))
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "PerformerSchedule", $"day '{args.Day ?? entity.Day}'"]);

        entity.PerformingPhysicianId = args.PerformingPhysicianId ?? entity.PerformingPhysicianId;
        entity.PerformerName = args.PerformerName ?? entity.PerformerName;
        entity.Day = args.Day ?? entity.Day;
        entity.Start = args.Start ?? entity.Start;
        entity.End = args.End ?? entity.End;
        entity.MaxCapacityPerDay = args.MaxCapacityPerDay ?? entity.MaxCapacityPerDay;

        return Result.Ok(await Repository.UpdateAsync(entity));
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // The existence check comes first so that a missing id returns code 411 as a failed Result
        // instead of relying on repository behaviour.
        if (!await Repository.AnyAsync(a => a.Id == id))
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "PerformerSchedule", id]);

        await Repository.DeleteAsync(id);
        return Result.Ok();
    }

    /// <summary>
    /// Wipes and replaces all performer schedules for the modality.
    /// </summary>
    public async Task ReplaceForModalityAsync(Guid modalityId, List<ModalityPerformerScheduleEntity> entities)
    {
        // Deletion runs first, so an empty list leaves the modality with no schedules. The new
        // rows are not checked for duplicates or for a matching ModalityId.
        await Repository.DeleteAsync(x => x.ModalityId == modalityId);
        if (entities.Count > 0)
            await Repository.InsertManyAsync(entities);
    }

    /// <summary>
    /// Start must match exactly, so overlaps are not caught: an existing 09:00–10:00 slot does not
    /// block a new 09:30 start for the same performer and day. A null excludeId lets every row
    /// count.
    /// </summary>
    private async Task<bool> IsDuplicate(Guid modalityId, Guid performerId, byte day, TimeSpan start, Guid? excludeId)
        => await Repository.AnyAsync(x =>
            x.ModalityId == modalityId &&
            x.PerformingPhysicianId == performerId &&
            x.Day == day &&
            x.Start == start &&
            (excludeId == null || x.Id != excludeId));


}
