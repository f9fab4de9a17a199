/*
 * Coordinates branch changes by checking code and name uniqueness, applying updates to a
 * BranchEntity, saving through IBranchRepository and publishing local events after create, update
 * and delete. Expected failures come back as a FluentResults Result carrying a localized message.
 * Extra info that fails its pattern check instead throws a UserFriendlyException. The child list
 * methods build value objects from plain inputs and hand them to the entity's replace methods,
 * while the two remove methods only change the entity in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.Branch;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using System.Text.RegularExpressions;

namespace Melteria.Masterdata.Branch;

public class BranchManager : DomainService
{
    private readonly IBranchRepository BranchRepository;
    private readonly IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    private readonly IDistributedEventBus DistributedEventBus;

    public BranchManager(
        IBranchRepository branchRepository,
        IStringLocalizer<MasterdataResource> localizer,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser,
        IDistributedEventBus distributedEventBus)
    {
        BranchRepository = branchRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        DistributedEventBus = distributedEventBus;
    }

    /// <summary>
    /// Returns whatever the repository gives for the id, inactive branches included. A missing id
    /// surfaces from the repository call, not as a failed Result.
    /// </summary>
    public async Task<Result<BranchEntity>> GetAsync(Guid id)
    {
        var entity = await BranchRepository.GetAsync(id);

        return Result.Ok(entity);
    }
    /// <summary>
    /// Only active branches are included, unlike GetAsync. The filter is added to the query, so it
    /// applies wherever the query is later executed.
    /// </summary>
    public async Task<Result<IQueryable<BranchEntity>>> GetQueryableAsync()
    {
        var queryable = await BranchRepository.GetQueryableAsync();

        return Result.Ok(queryable.Where(x => x.IsActive == true));
    }

    /// <summary>
    /// Code is checked before name, so when both collide only the code error is returned. The
    /// insert and the created event happen only after both checks pass. Example: an existing code
    /// 'B1' makes a new branch with code 'B1' fail with key 410, filled with "Branch" and "code
    /// 'B1'".
    /// </summary>
    public async Task<Result<BranchEntity>> CreateAsync(BranchEntity entity)
    {
        if (await IsBranchCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Branch", $"code '{entity.Code}'"]);
        }

        if (await IsBranchNameExistsAsync(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Branch", $"name '{entity.Name}'"]);
        }

        await BranchRepository.InsertAsync(entity);
        await PublishBranchCreatedLocalEventAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<BranchEntity>> UpdateAsync(BranchEntity entity, UpdateBranchArgs args)
    {
        // A null value in args means keep the current one, and an unchanged value skips the
        // lookup. So a branch keeping its own code 'B1' does not collide with itself; only a new
        // code already used by another branch fails.
        if (await NotValidBranchCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Branch", $"code '{args.Code}'"]);
        }
        if (await NotValidBranchNameForUpdateAsync(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Branch", $"name '{args.Name}'"]);
        }

        // The null-coalescing assignments keep current values for omitted fields. DefaultCoverage
        // below is the exception: a null there clears the coverage.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;
        entity.Address = args.Address ?? entity.Address;
        entity.PacsRouterAEtitle = args.PacsRouterAEtitle ?? entity.PacsRouterAEtitle;
        entity.IntegrationCode = args.IntegrationCode ?? entity.IntegrationCode;
        entity.MapsLocation = args.MapsLocation ?? entity.MapsLocation;
        entity.DefaultCoverage = args.DefaultCoverage != null
                ? BranchDefaultCoverageValueObject.Create(
                        args.DefaultCoverage.ProviderId,
                        args.DefaultCoverage.ProviderCode,
                        args.DefaultCoverage.ProviderName,
                        args.DefaultCoverage.CoveragePlanId,
                        args.DefaultCoverage.CoveragePlanCode,
                        args.DefaultCoverage.CoveragePlanName)
                : null;

        // These run after Code is assigned, so rebuilt address value objects carry the new code. A
        // null list leaves the addresses untouched, while an empty list clears them.
        entity = args.PacsRouterLocalIP == null ? entity : UpdatePacsRouterLocalIPs(entity, args.PacsRouterLocalIP);
        entity = args.PacsRouterRealIP == null ? entity : UpdatePacsRouterRealIPs(entity, args.PacsRouterRealIP);

        var updatedEntity = await BranchRepository.UpdateAsync(entity);

        await PublishBranchUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // An id the query cannot find returns failure key 411 before any delete or event happens.
        if (!await BranchRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Branch", id]);
        }

        await BranchRepository.DeleteAsync(id);
        await PublishBranchDeletedLocalEventAsync(id);
        return Result.Ok();
    }

    /// <summary>
    /// Each (day, start, end) tuple becomes a value object stamped with the entity's current Id and
    /// Code. The tuples replace every existing working time, and then the branch is saved. The
    /// values are passed on as given.
    /// </summary>
    public async Task<Result<BranchEntity>> AddWorkingTimesAsync(BranchEntity entity, List<(byte day, TimeSpan start, TimeSpan end)> args)
    {
        var valueObjects = args.Select(x => BranchWorkingTimeValueObject.Create(entity.Id, entity.Code, x.day, x.start, x.end)).ToList();

        entity.AddBranchWorkingTimes(valueObjects);

        return Result.Ok(await BranchRepository.UpdateAsync(entity));
    }

    /// <summary>
    /// Clears working times on the passed entity only. Nothing is saved here, so the caller must
    /// persist the entity for the change to last.
    /// </summary>
    public async Task RemoveWorkingTimesAsync(BranchEntity entity)
    {
        entity.RemoveBranchWorkingTimes();
        await Task.CompletedTask;
    }

    public async Task<Result<BranchEntity>> AddAdditionalInfoAsync(BranchEntity entity, AddAdditionalInfoToBranchArgs args)
    {
        // ToList runs every pattern check before the entity is touched, so one failing value
        // throws and leaves the existing extra info unchanged. A null pattern skips the check, and
        // matching ignores case. Example: the value 'abc' with pattern '^ABC$' passes.
        var valueObjects = args.AdditionalInfo
                .Select(x =>
                {
                    if (x.ValidationRegex != null && !Regex.IsMatch(x.AdditionalInfoValue, x.ValidationRegex, RegexOptions.IgnoreCase))
                    {
                        throw new UserFriendlyException(
                                Localizer["ErrorCode:Masterdata:413", x.AdditionalInfoTypeName],
                                "ErrorCode:Masterdata:413");
                    }

                    // The branch Id and Code come from args, not from the entity passed in.
                    return BranchAdditionalInfoValueObject.Create(args.BranchId, args.BranchCode, x.AdditionalInfoTypeId, x.AdditionalInfoTypeName, x.AdditionalInfoValue, x.ValidationRegex, x.Obligatoriness);
                })
                .ToList();

        entity.AddBranchAdditionalInfoList(valueObjects);

        return Result.Ok(await BranchRepository.UpdateAsync(entity));
    }

    public async Task<Result> UpdateAdditionalInfoAsync(Guid branchId, UpdateAdditionalInfoValueObjectArgs args)
    {
        await BranchRepository.UpdateBranchAdditionalInfoAsync(branchId, args);
        return Result.Ok();
    }

    public async Task RemoveAdditionalInfoAsync(BranchEntity entity)
    {
        entity.RemoveBranchAdditionalInfo();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Like the two methods below it, this passes its values straight to the repository and returns
    /// Ok once the call completes. No branch is loaded and no event is published.
    /// </summary>
    public async Task<Result> UpdateBranchDefaultCoverageProviderAsync(Guid providerId, string providerCode, string providerName)
    {
        await BranchRepository.UpdateBranchDefaultCoverageProviderAsync(providerId, providerCode, providerName);
        return Result.Ok();
    }

    public async Task<Result> UpdateBranchDefaultCoveragePlanAsync(Guid coveragePlanId, string coveragePlanCode, string coveragePlanName)
    {
        await BranchRepository.UpdateBranchDefaultCoveragePlanAsync(coveragePlanId, coveragePlanCode, coveragePlanName);
        return Result.Ok();
    }

    public async Task<Result> UpdateBranchLocalUserAsync(Guid userId, string userName)
    {
        await BranchRepository.UpdateBranchLocalUserAsync(userId, userName);
        return Result.Ok();
    }

    private async Task<bool> IsBranchCodeExists(string code)
    {
        return await BranchRepository.AnyAsync(x => x.Code == code);
    }

    private async Task<bool> IsBranchNameExistsAsync(string name)
    {
        return await BranchRepository.AnyAsync(x => x.Name == name);
    }

    /// <summary>
    /// True only when a name is given, differs from the current one and is already used by some
    /// branch. The lookup runs last, so a null or unchanged name costs no query.
    /// </summary>
    private async Task<bool> NotValidBranchNameForUpdateAsync(string entityName, string? name)
    {
        return name != null && entityName != name && await IsBranchNameExistsAsync(name);
    }

    private async Task<bool> NotValidBranchCodeForUpdate(string entityCode, string? code)
    {
        return code != null && entityCode != code && await IsBranchCodeExists(code);
    }

    /// <summary>
    /// A non-empty list replaces the local addresses with value objects stamped with the entity's
    /// Id and Code. An empty list removes them all.
    /// </summary>
    private BranchEntity UpdatePacsRouterLocalIPs(BranchEntity entity, List<string> pacsRouterRealIP)
    {
        if (pacsRouterRealIP!.Any())
        {
            var valueObjects = pacsRouterRealIP.Select(x => BranchPacsRouterLocalIPValueObject.Create(entity.Id, entity.Code, x)).ToList();

            entity.AddPacsRouterLocalIPs(valueObjects);
        }
        else
        {
            entity.RemovePacsRouterLocalIPs();
        }

        return entity;
    }

    private BranchEntity UpdatePacsRouterRealIPs(BranchEntity entity, List<string> pacsRouterRealIPs)
    {
        if (pacsRouterRealIPs!.Any())
        {
            var valueObjects = pacsRouterRealIPs.Select(x => BranchPacsRouterRealIPValueObject.Create(entity.Id, entity.Code, x)).ToList();

            entity.AddPacsRouterRealIPs(valueObjects);
        }
        else
        {
            entity.RemovePacsRouterRealIPs();
        }

        return entity;
    }

    // Private Local Event Publishers Methods
    private async Task PublishBranchCreatedLocalEventAsync(BranchEntity entity)
    {
        // The event carries the current tenant, the branch's id, code and name, and the current
        // user. The log line is written only after publishing returns.
        await LocalEventBus.PublishAsync(new BranchCreatedLocalEto
        {
            TenantId = CurrentTenant.Id,
            BranchId = entity.Id,
            BranchCode = entity.Code,
            BranchName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Branch Created Local Event In Masterdata Module Published");
    }

    private async Task PublishBranchUpdatedLocalEventAsync(BranchEntity entity)
    {
        // Unlike the created event, this one also carries the active flag.
        await LocalEventBus.PublishAsync(
            new BranchUpdatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                BranchId = entity.Id,
                BranchCode = entity.Code,
                BranchName = entity.Name,
                Active = entity.IsActive,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });

        Logger.LogInformation("Branch Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishBranchDeletedLocalEventAsync(Guid id)
    {
        // Only the id is sent, because the branch has already been deleted when this runs.
        await LocalEventBus.PublishAsync(
            new BranchDeletedLocalEto
            {
                TenantId = CurrentTenant.Id,
                BranchId = id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });

        Logger.LogInformation("Branch Deleted Local Event In Masterdata Module Published");
    }
}
