/*
 * Mirrors the performer schedule manager for procedure slots, keyed on modality, service, day and
 * start time instead of performer. Clashes on create or update return a failed Result with
 * localized code 410, and deleting an unknown id returns code 411. ReplaceForModalityAsync deletes
 * every row for a modality and inserts the given list without checking it.
 */
namespace Melteria.Masterdata.ModalityProcedureSchedule;

using FluentResults;
using Melteria.Masterdata.Args.ModalityProcedureSchedule;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

public class ModalityProcedureScheduleManager : DomainService
{
    private readonly IRepository<ModalityProcedureScheduleEntity, Guid> Repository;
    private readonly IStringLocalizer<MasterdataResource> Localizer;
    public ModalityProcedureScheduleManager(IRepository<ModalityProcedureScheduleEntity, Guid> repository, IStringLocalizer<MasterdataResource> localizer)
    {
        Repository = repository;
        Localizer = localizer;
    }
    /// <summary>
    /// Repository exceptions, including a missing id, are not converted to failed Results.
    /// </summary>
    public async Task<Result<ModalityProcedureScheduleEntity>> GetAsync(Guid id)
    => Result.Ok(await Repository.GetAsync(id));

    public async Task<Result<IQueryable<ModalityProcedureScheduleEntity>>> GetQueryableAsync()
       => Result.Ok(await Repository.GetQueryableAsync());

    public async Task<Result<ModalityProcedureScheduleEntity>> CreateAsync(ModalityProcedureScheduleEntity entity)
    {
        // Passing default means null for the exclude id, so every existing row is compared.
        if (await IsDuplicate(entity.ModalityId, entity.ServiceId, entity.Day, entity.Start, default))
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "ProcedureSchedule", $"day '{entity.Day}'"]);

        await Repository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    /// <summary>
    /// Null args keep the current value: if only args.Start changes to 10:00, the check uses the
    /// current service and day with 10:00, excluding this row.
    /// </summary>
    public async Task<Result<ModalityProcedureScheduleEntity>> UpdateAsync(ModalityProcedureScheduleEntity entity, UpdateModalityProcedureScheduleArgs args)
    {
        // Checked on the merged values before any change, excluding the entity itself so an
        // unchanged update does not fail; a rejected update leaves the entity untouched.
        if (await IsDuplicate(entity.ModalityId, args.ServiceId ?? entity.ServiceId, args.Day ?? entity.Day, args.Start ?? entity.Start, entity.Id))
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "ProcedureSchedule", $"day '{args.Day ?? entity.Day}'"]);

        entity.ServiceId = args.ServiceId ?? entity.ServiceId;
        // ServiceName is copied as given and not checked against ServiceId.
        entity.ServiceName = args.ServiceName ?? entity.ServiceName;
        entity.Day = args.Day ?? entity.Day;
        entity.Start = args.Start ?? entity.Start;
        entity.End = args.End ?? entity.End;
        // Capacity here is per hour, unlike the per-day capacity on performer schedules, and is
        // not part of the duplicate key.
        entity.MaxCapacityPerHour = args.MaxCapacityPerHour ?? entity.MaxCapacityPerHour;

        return Result.Ok(await Repository.UpdateAsync(entity));
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // A missing id returns code 411 before any delete is attempted.
        if (!await Repository.AnyAsync(a => a.Id == id))
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "ProcedureSchedule", id]);

        await Repository.DeleteAsync(id);
        return Result.Ok();
    }

    /// <summary>
    /// Wipes and replaces all schedules for the modality.
    /// </summary>
    public async Task ReplaceForModalityAsync(Guid modalityId, List<ModalityProcedureScheduleEntity> entities)
    {
        // Deletion always runs; an empty list then leaves the modality without procedure
        // schedules, and InsertManyAsync is skipped.
        await Repository.DeleteAsync(x => x.ModalityId == modalityId);
        if (entities.Count > 0)
            await Repository.InsertManyAsync(entities);
    }

    /// <summary>
    /// Compares Start for equality only, so slots with different starts on the same day and service
    /// never count as duplicates even if their ranges overlap.
    /// </summary>
    private async Task<bool> IsDuplicate(Guid modalityId, Guid serviceId, byte day, TimeSpan start, Guid? excludeId)
        => await Repository.AnyAsync(x =>
            x.ModalityId == modalityId &&
            x.ServiceId == serviceId &&
            x.Day == day &&
            x.Start == start &&
            (excludeId == null || x.Id != excludeId));


}
