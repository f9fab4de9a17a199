/*
 * Domain service that reads, creates, updates, activates, deactivates and deletes main price
 * lists, returning FluentResults values with localized error messages. Create and update reject
 * codes or names already in use. Update first diffs the args against the entity by reflection to
 * build log entries, then applies the changes, saves and publishes an updated event. Activation
 * changes append a log and publish an active-changed event, and delete publishes a deleted event.
 * Creation publishes no event.
 */
using FluentResults;
using Melteria.Masterdata.Args.MainPriceList;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs.MainPriceList;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.MainPriceList;

public class MainPriceListManager : DomainService, IMainPriceListManager
{
    private readonly IRepository<MainPriceListEntity, Guid> MainPriceListRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    private IStringLocalizer<MasterdataResource> Localizer;

    public MainPriceListManager(IRepository<MainPriceListEntity, Guid> mainPriceListRepository,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser,
        IStringLocalizer<MasterdataResource> localizer)
    {
        MainPriceListRepository = mainPriceListRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }

    /// <summary>
    /// ABP's repository GetAsync throws when the id is missing, so this result is never a failure;
    /// a missing id surfaces as an exception.
    /// </summary>
    public async Task<Result<MainPriceListEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await MainPriceListRepository.GetAsync(id));
    }

    public async Task<Result<MainPriceListEntity>> GetMainPriceListByNameAsync(string name)
    {
        // Exact name match, so a name that differs in case or surrounding spaces is not found.
        MainPriceListEntity entity = await (await MainPriceListRepository.GetQueryableAsync())
            .Where(x => string.Equals(x.Name, name))
            .FirstOrDefaultAsync();

        // A missing name becomes a failed result built from message key 411 with the entity label
        // and the searched name.
        if (entity == null)
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Main Price List", name]);

        return Result.Ok(entity);
    }

    /// <summary>
    /// Builds a deferred query; nothing runs until the caller enumerates it. Code and name are
    /// trimmed and lower-cased on both sides and matched as substrings, so code " ab " matches
    /// "XABY". A null argument skips that filter, while an empty string matches every row.
    /// </summary>
    public async Task<Result<IQueryable<MainPriceListEntity>>> CreateFilteredQuery(string code = null,
        string name = null, bool? activeStatus = null)
    {
        return Result.Ok((await MainPriceListRepository.GetQueryableAsync())
            .WhereIf(code != null, r => r.Code.Trim().ToLower().Contains(code.Trim().ToLower()))
            .WhereIf(name != null, r => r.Name.Trim().ToLower().Contains(name.Trim().ToLower()))
            .WhereIf(activeStatus.HasValue, p => p.ActiveStatus == activeStatus));
    }

    public async Task<Result<IQueryable<MainPriceListEntity>>> GetQueryableAsync()
    {
        return Result.Ok(await MainPriceListRepository.GetQueryableAsync());
    }

    /// <summary>
    /// Flattens the logs of the one matching list into a no-tracking query; an unknown id yields an
    /// empty query, not a failure.
    /// </summary>
    public async Task<Result<IQueryable<MainPriceListLogValueObject>>> GetMainPriceListLogListByMainPriceListIdAsync(Guid id)
    {
        return Result.Ok((await MainPriceListRepository
            .GetQueryableAsync()).AsNoTracking().Where(x => x.Id == id)
            .SelectMany(x => x.MainPriceListLogs));
    }

    public async Task<Result<MainPriceListEntity>> CreateAsync(MainPriceListEntity entity)
    {
        // Code is checked before name, so an entity that clashes on both reports only the code.
        if (await IsCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Main Price List", $"code '{entity.Code}'"]);
        }

        if (await IsNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Main Price List", $"name '{entity.Name}'"]);
        }

        await MainPriceListRepository.InsertAsync(entity);

        return Result.Ok(entity);
    }

    public async Task<Result<MainPriceListEntity>> UpdateAsync(MainPriceListEntity entity, UpdateMainPriceListArgs args)
    {
        // Both checks pass when the arg is null or equal to the current value, so resending an
        // unchanged code or name is not treated as a duplicate.
        if (await NotValidCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Main Price List", $"code '{args.Code}'"]);
        }

        if (await NotValidNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Main Price List", $"name '{args.Name}'"]);
        }

        // Logs are built before the assignments below, because the diff reads the current entity
        // values; after assignment no difference would be found. This also gives every entry the
        // old code and name.
        List<MainPriceListLogValueObject> mainPriceListLogList = CreateMainPriceListLogs(entity, args);

        // A null arg keeps the existing value. ActiveStatus is not touched here; it changes only
        // through activate and deactivate.
        entity.Name = args.Name ?? entity.Name;
        entity.Code = args.Code ?? entity.Code;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Note = args.Note ?? entity.Note;

        entity.AddMainPriceListLogs(mainPriceListLogList);

        MainPriceListEntity updatedEntity = await MainPriceListRepository.UpdateAsync(entity);

        // The event is published only after the repository update has returned.
        await PublishMainPriceListUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Does not check the current state, so deactivating an already inactive list still adds a log
    /// entry and publishes an event.
    /// </summary>
    public async Task<Result> DeactivateMainPriceListAsync(MainPriceListEntity entity)
    {
        entity.Deactivate();

        MainPriceListLogValueObject mainPriceListLog = MainPriceListLogValueObject.Create(new CreateMainPriceListLogArgs
        {
            MainPriceListId = entity.Id,
            MainPriceListCode = entity.Code,
            MainPriceListName = entity.Name,
            Action = MainPriceListLogActionEnum.Inactivated,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? "Admin",
            CreationTime = DateTime.UtcNow,
            ActionDescription = "Entity Deactivated"
        });

        entity.AddMainPriceListLog(mainPriceListLog);

        await PublishMainPriceListActiveChangedEventAsync(entity);

        return Result.Ok();
    }

    /// <summary>
    /// Mirrors deactivation with the opposite flag and an Activated log entry, again without
    /// checking the current state.
    /// </summary>
    public async Task<Result> ActivateMainPriceListAsync(MainPriceListEntity entity)
    {
        entity.Activate();

        MainPriceListLogValueObject mainPriceListLog = MainPriceListLogValueObject.Create(new CreateMainPriceListLogArgs
        {
            MainPriceListId = entity.Id,
            MainPriceListCode = entity.Code,
            MainPriceListName = entity.Name,
            Action = MainPriceListLogActionEnum.Activated,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? "Admin",
            CreationTime = DateTime.UtcNow,
            ActionDescription = "Entity Activated"
        });

        entity.AddMainPriceListLog(mainPriceListLog);

        await PublishMainPriceListActiveChangedEventAsync(entity);

        return Result.Ok();
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // The existence check lets a missing id return failure 411 with the id instead of reaching
        // DeleteAsync, and no deleted event is published in that case.
        if (!await MainPriceListRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Main Price List", id]);
        }

        await MainPriceListRepository.DeleteAsync(id);

        await PublishMainPriceListDeletedLocalEventAsync(id);

        return Result.Ok();
    }

    /// <summary>
    /// Public entry point to the entity's internal log method for callers outside the assembly; it
    /// always returns success.
    /// </summary>
    public Result<MainPriceListEntity> AddMainPriceListLog(MainPriceListEntity entity, MainPriceListLogValueObject mainPriceListLog)
    {
        entity.AddMainPriceListLog(mainPriceListLog);

        return Result.Ok(entity);
    }

    private async Task<bool> IsCodeExists(string code)
    {
        return await MainPriceListRepository.AnyAsync(x => x.Code == code);
    }

    private async Task<bool> IsNameExists(string name)
    {
        return await MainPriceListRepository.AnyAsync(x => x.Name == name);
    }

    /// <summary>
    /// Example: with current name "Base", arg "Base" gives false without a query, and arg "Gold"
    /// gives true only if some list is already named "Gold".
    /// </summary>
    private async Task<bool> NotValidNameForUpdate(string entityName, string name)
    {
        return name != null && entityName != name && await IsNameExists(name);
    }

    private async Task<bool> NotValidCodeForUpdate(string entityCode, string code)
    {
        return code != null && entityCode != code && await IsCodeExists(code);
    }

    private async Task PublishMainPriceListUpdatedLocalEventAsync(MainPriceListEntity entity)
    {
        // The tenant comes from the current tenant context here, while the active-changed event
        // uses the entity's own TenantId, or an empty Guid when it is null.
        await LocalEventBus.PublishAsync(new MainPriceListUpdatedLocalEto
        {
            TenantId = CurrentTenant.Id,
            MainPriceListId = entity.Id,
            MainPriceListCode = entity.Code,
            MainPriceListName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Main Price List Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishMainPriceListActiveChangedEventAsync(MainPriceListEntity entity)
    {
        await LocalEventBus.PublishAsync(new MainPriceListActiveChangedLocalEto
        {
            TenantId = entity.TenantId ?? Guid.Empty,
            MainPriceListId = entity.Id,
            Active = entity.ActiveStatus,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Main Price List Active Status Changed In Masterdata Module Published");
    }

    private async Task PublishMainPriceListDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(new MainPriceListDeletedLocalEto
        {
            TenantId = CurrentTenant.Id,
            MainPriceListId = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Main Price List Deleted Local Event In Masterdata Module Published");
    }

    /// <summary>
    /// Compares each property of the update args with the entity property of the same name, as
    /// strings, and logs one Updated entry per difference. A property missing on the entity reads
    /// as null; an arg left null means "keep" and yields no log entry.
    /// </summary>
    private List<MainPriceListLogValueObject> CreateMainPriceListLogs(MainPriceListEntity entity, UpdateMainPriceListArgs args)
    {
        PropertyInfo[] prop = typeof(UpdateMainPriceListArgs).GetProperties();

        List<MainPriceListLogValueObject> mainPriceListLogList = [];

        foreach (var p in prop)
        {
            // Values compare as strings, so an entity Name "Base" against an arg Name "Gold"
            // yields one entry whose description key is "MainPriceListLogDescription:NameUpdated".
            string original = entity.GetType().GetProperty(p.Name)?.GetValue(entity)?.ToString();
            string update = args.GetType().GetProperty(p.Name)?.GetValue(args)?.ToString();

            if (update != null && original != update)
            {
                mainPriceListLogList.Add(MainPriceListLogValueObject.Create(new CreateMainPriceListLogArgs
                {
                    MainPriceListId = entity.Id,
                    MainPriceListCode = entity.Code,
                    MainPriceListName = entity.Name,
                    Action = MainPriceListLogActionEnum.Updated,
                    CreatorId = CurrentUser.Id ?? Guid.Empty,
                    CreatorName = CurrentUser.UserName ?? "Admin",
                    CreationTime = DateTime.UtcNow,
                    ActionDescription = Localizer["MainPriceListLogDescription:" + p.Name + "Updated"]
                }));
            }
        }

        return mainPriceListLogList;
    }
}
