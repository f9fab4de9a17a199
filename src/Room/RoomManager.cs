/*
 * Runs the room lifecycle: it checks code and name uniqueness through the repository, saves rooms,
 * and after each create, update or delete publishes a matching local event carrying the tenant,
 * the room id and the current user. Each operation returns a FluentResults Result, and duplicates
 * and missing rooms come back as localized failures rather than exceptions. Updates are partial:
 * validation runs before any field is touched, and then only non-null arguments overwrite the
 * entity. Working-time and branch changes go through the repository without raising events.
 */
using FluentResults;
using Melteria.Masterdata.Args.Room;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Room;

public class RoomManager : DomainService
{
    private readonly IRoomRepository RoomRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ICurrentUser CurrentUser;
    private readonly ILocalEventBus LocalEventBus;
    public RoomManager(
        IRoomRepository roomRepository,
        IStringLocalizer<MasterdataResource> localizer,
        ICurrentUser currentUser,
        ILocalEventBus localEventBus
        )
    {
        RoomRepository = roomRepository;
        Localizer = localizer;
        CurrentUser = currentUser;
        LocalEventBus = localEventBus;
    }
    /// <summary>
    /// Unlike GetQueryableAsync, this applies no active filter. The result is always Ok, so any
    /// lookup failure comes from the repository call itself.
    /// </summary>
    public async Task<Result<RoomEntity>> GetAsync(Guid id)
    {
        var entity = await RoomRepository.GetAsync(id);
        return Result.Ok(entity);
    }

    /// <summary>
    /// Inactive rooms are excluded, so the query yields only rooms with IsActive set to true.
    /// </summary>
    public async Task<Result<IQueryable<RoomEntity>>> GetQueryableAsync()
    {
        var query = await RoomRepository.GetQueryableAsync();
        query = query.Where(x => x.IsActive == true);
        return Result.Ok(query);
    }
    /// <summary>
    /// The code is checked before the name, so when both clash the failure names the code. The
    /// insert and the event happen only after both checks pass.
    /// </summary>
    public async Task<Result<RoomEntity>> CreateAsync(RoomEntity entity)
    {
        if (await IsRoomCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Room", $"code '{entity.Code}'"]);
        }
        if (await IsRoomNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Room", $"name '{entity.Name}'"]);
        }
        await RoomRepository.InsertAsync(entity: entity);
        await PublishRoomCreatedLocalEventAsync(entity.Id);
        return Result.Ok(entity);
    }
    public async Task<Result<RoomEntity>> UpdateAsync(RoomEntity entity, UpdateRoomArgs args)
    {
        // Both checks run before any assignment, so a rejected update leaves the entity unchanged.
        if (await NotValidRoomCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Room", $"code '{args.Code}'"]);
        }
        if (await NotValidRoomNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Room", $"name '{args.Name}'"]);
        }

        // Each ?? keeps the stored value when the argument is null, so an update cannot clear
        // these fields. For example, a null Description leaves the old text, and OverBookingNumber
        // stays set once it has a value.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;
        entity.TargetCash = args.TargetCash ?? entity.TargetCash;
        entity.TargetCopayment = args.TargetCopayment ?? entity.TargetCopayment;
        entity.TargetInsurance = args.TargetInsurance ?? entity.TargetInsurance;
        entity.TargetContracts = args.TargetContracts ?? entity.TargetContracts;
        entity.MaxCapcityPerHour = args.MaxCapcityPerHour ?? entity.MaxCapcityPerHour;
        entity.AllowOverBooking = args.AllowOverBooking ?? entity.AllowOverBooking;
        entity.OverBookingNumber = args.OverBookingNumber ?? entity.OverBookingNumber;
        entity.SplitRoomByPerformingPhysician = args.SplitRoomByPerformingPhysician ?? entity.SplitRoomByPerformingPhysician;
        entity.RequireModality = args.RequireModality ?? entity.RequireModality;
        entity.AllowServicesQueue = args.AllowServicesQueue ?? entity.AllowServicesQueue;
        // A supplied branch replaces the stored copy as a whole; null keeps the current one.
        entity.Branch = args.Branch != null ? RoomBranchValueObject.Create(args.Branch.Id, args.Branch.Code, args.Branch.Name) : entity.Branch;

        var updatedEntity = await RoomRepository.UpdateAsync(entity: entity);
        await PublishRoomUpdatedLocalEventAsync(updatedEntity.Id);
        return Result.Ok(updatedEntity);
    }
    public async Task<Result> DeleteAsync(Guid id)
    {
        // Existence is checked first, so an unknown id returns error 411 instead of reaching the
        // delete call.
        if (!await RoomRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Room", id]);
        }

        await RoomRepository.DeleteAsync(id);
        await PublishRoomDeletedLocalEventAsync(id);
        return Result.Ok();
    }
    /// <summary>
    /// Passes the branch values straight to the repository. The result is always Ok, and no room
    /// event is published.
    /// </summary>
    public async Task<Result> UpdateRoomBranchAsync(Guid branchId, string branchCode, string branchName)
    {
        await RoomRepository.UpdateRoomBranchAsync(branchId, branchCode, branchName);
        return Result.Ok();
    }

    public async Task<Result> DeleteRoomBranchAsync(Guid branchId)
    {
        await RoomRepository.DeleteRoomBranchAsync(branchId);
        return Result.Ok();
    }

    /// <summary>
    /// Each tuple becomes a working time stamped with the room's current id and code, and these
    /// replace all existing working times. The entity is then saved, and no update event is raised.
    /// </summary>
    public async Task<Result<RoomEntity>> AddWorkingTimesAsync(RoomEntity entity, List<(byte Day, TimeSpan Start, TimeSpan End)> args)
    {
        var roomWorkingTimes = args.Select(x => RoomWorkingTimeValueObject.Create(roomId: entity.Id, roomCode: entity.Code, day: x.Day, start: x.Start, end: x.End)).ToList();
        entity.AddRoomWorkingTimes(roomWorkingTimes);
        var updatedEntity = await RoomRepository.UpdateAsync(entity: entity);
        return Result.Ok(updatedEntity);
    }
    /// <summary>
    /// Clears the list in memory only. This method makes no repository call, so saving is left to
    /// the caller.
    /// </summary>
    public async Task RemoveWorkingTimesAsync(RoomEntity entity)
    {
        entity.RemoveRoomWorkingTimes();
        await Task.CompletedTask;
    }

    private async Task<bool> IsRoomCodeExists(string code)
    {
        return await RoomRepository.AnyAsync(x => x.Code == code);
    }

    /// <summary>
    /// Returns true when the update must be rejected, meaning the requested code is new and another
    /// room already uses it. For example, stored R1 with requested R1 skips the query, requested R2
    /// while R2 is taken returns true, and a null code returns false.
    /// </summary>
    private async Task<bool> NotValidRoomCodeForUpdate(string entityCode, string code)
    {
        var isValid = code is not null && entityCode != code;
        if (isValid)
            isValid = await IsRoomCodeExists(code);
        return isValid;
    }

    private async Task<bool> IsRoomNameExists(string name)
    {
        return await RoomRepository.AnyAsync(x => x.Name == name);
    }

    /// <summary>
    /// Applies the same rule as the code check, here to names.
    /// </summary>
    private async Task<bool> NotValidRoomNameForUpdate(string entityName, string name)
    {
        var isValid = name is not null && entityName != name;
        if (isValid)
            isValid = await IsRoomNameExists(name);
        return isValid;
    }
    /// <summary>
    /// Passing true defers delivery until the current unit of work completes. The log line is
    /// written right away, before delivery.
    /// </summary>
    private async Task PublishRoomCreatedLocalEventAsync(Guid id)
    {
        var eventData = new RoomCreatedLocalEto
        {
            TenantId = CurrentTenant.Id,
            RoomId = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        };
        await LocalEventBus.PublishAsync(eventData, true);
        Logger.LogInformation("Room Created Local Event In Masterdata Module Published");
    }
    private async Task PublishRoomUpdatedLocalEventAsync(Guid id)
    {
        var eventData = new RoomUpdatedLocalEto
        {
            TenantId = CurrentTenant.Id,
            RoomId = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        };
        await LocalEventBus.PublishAsync(eventData, true);
        Logger.LogInformation("Room Updated Local Event In Masterdata Module Published");
    }
    private async Task PublishRoomDeletedLocalEventAsync(Guid id)
    {
        var eventData = new RoomDeletedLocalEto
        {
            TenantId = CurrentTenant.Id,
            RoomId = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        };
        await LocalEventBus.PublishAsync(eventData, true);
        Logger.LogInformation("Room Deleted Local Event In Masterdata Module Published");
    }
}
