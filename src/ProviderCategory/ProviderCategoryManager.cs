/*
 * Manages provider categories over a repository: single reads, filtered or active-only queries,
 * and create, update and delete. Failures from duplicate codes or names, or from a missing id on
 * delete, come back as failed FluentResults instead of exceptions. Create and update check code
 * and name uniqueness before writing. Each successful write then publishes a local event with
 * onUnitOfWorkComplete set, so handlers run only after the surrounding unit of work completes.
 * CurrentTenant and Logger come from the DomainService base.
 */
using System;
using FluentResults;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Melteria.Masterdata.Args.ProviderCategory;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Localization;
using System.Threading.Tasks;
using System.Linq;
using System.Text.RegularExpressions;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.ProviderCategory;

public class ProviderCategoryManager(
IRepository<ProviderCategoryEntity, Guid> providerCategoryRepository,
IStringLocalizer<MasterdataResource> localizer,
ILocalEventBus localEventBus,
ICurrentUser currentUser) : DomainService, IProviderCategoryManager
{
    private readonly IRepository<ProviderCategoryEntity, Guid> ProviderCategoryRepository = providerCategoryRepository;
    private IStringLocalizer<MasterdataResource> Localizer = localizer;
    private readonly ILocalEventBus LocalEventBus = localEventBus;
    private readonly ICurrentUser CurrentUser = currentUser;

    /// <summary>
    /// The repository's GetAsync throws when the id does not exist, so this never returns a failed
    /// Result.
    /// </summary>
    public async Task<Result<ProviderCategoryEntity>> GetAsync(Guid id)
    {
        var ProviderCategory = await ProviderCategoryRepository.GetAsync(id);

        return Result.Ok(ProviderCategory);
    }

    public async Task<Result<IQueryable<ProviderCategoryEntity>>> CreateFilteredQuery(ProviderCategoryCreateFilteredQueryArgs args)
    {
        var queryable = await ProviderCategoryRepository.GetQueryableAsync();
        // SearchBy is used as a case-insensitive regex search, so "CodeOrName" matches both
        // patterns and applies both filters, which combine as AND. A null or non-matching SearchBy
        // adds no filter and returns every category, inactive ones included.
        queryable = queryable.WhereIf(Regex.IsMatch(args.SearchBy ?? "", "code", RegexOptions.IgnoreCase), x => x.Code.Contains(args.Q));
        queryable = queryable.WhereIf(Regex.IsMatch(args.SearchBy ?? "", "name", RegexOptions.IgnoreCase), x => x.Name.Contains(args.Q));

        return Result.Ok(queryable);
    }

    public async Task<Result<IQueryable<ProviderCategoryEntity>>> GetQueryableAsync()
    {
        IQueryable<ProviderCategoryEntity> providerCategoryQuery = await ProviderCategoryRepository.GetQueryableAsync();
        // Unlike CreateFilteredQuery, this query keeps active categories only.
        providerCategoryQuery = providerCategoryQuery.Where(x => x.IsActive == true);

        return Result.Ok(providerCategoryQuery);
    }

    public async Task<Result<ProviderCategoryEntity>> CreateAsync(ProviderCategoryEntity entity)
    {
        // Code is checked before name, so when both are duplicates only the code error is
        // reported.
        if (await IsProviderCategoryCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Provider Category", "code '" + entity.Code + "'"]);
        }

        if (await IsProviderCategoryNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Provider Category", "name '" + entity.Name + "'"]);
        }

        // The insert comes before the publish so the event payload carries the stored entity's Id.
        await ProviderCategoryRepository.InsertAsync(entity);
        await PublishProviderCategoryCreatedLocalEventAsync(entity);

        return Result.Ok(entity);
    }
    public async Task<Result<ProviderCategoryEntity>> UpdateAsync(ProviderCategoryEntity entity, UpdateProviderCategoryArgs args)
    {
        // If args.Code is null or equals the current code, no uniqueness lookup is made. For
        // example, current "A" with args "A" passes, while current "A" with args "B" fails when
        // another category already has "B".
        if (await NotValidProviderCategoryCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Provider Category", "code '" + args.Code + "'"]);
        }

        if (await NotValidProviderCategoryNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Provider Category", "name '" + args.Name + "'"]);
        }

        // A null argument keeps the current value, so an update cannot clear a field to null.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;

        var updatedEntity = await ProviderCategoryRepository.UpdateAsync(entity);

        await PublishProviderCategoryUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }
    /// <summary>
    /// Delete provider category based on given id
    /// </summary>
    /// <param name="id">Provider category ID</param>
    /// <returns>Result</returns>
    public async Task<Result> DeleteAsync(Guid id)
    {
        // The missing-id case is checked first so that delete reports error 411 instead of leaving
        // it to the repository.
        var exists = await ProviderCategoryRepository.AnyAsync(a => a.Id == id);
        if (!exists)
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Provider Category", id]);
        }

        await ProviderCategoryRepository.DeleteAsync(id);

        // The delete event carries only the id, because the entity is never loaded here.
        await PublishProviderCategoryDeletedLocalEventAsync(id);

        return Result.Ok();
    }

    #region Private Method
    private async Task<bool> IsProviderCategoryCodeExists(string code)
    {
        return await ProviderCategoryRepository.AnyAsync(x => x.Code == code);
    }

    private async Task<bool> NotValidProviderCategoryCodeForUpdate(string entityCode, string code)
    {
        // The && chain short-circuits, so the database is queried only for a new, non-null code
        // that differs from the current one.
        return code != null && entityCode != code && await IsProviderCategoryCodeExists(code);
    }

    private async Task<bool> IsProviderCategoryNameExists(string name)
    {
        return await ProviderCategoryRepository.AnyAsync(x => x.Name == name);
    }

    private async Task<bool> NotValidProviderCategoryNameForUpdate(string entityName, string name)
    {
        return name != null && entityName != name && await IsProviderCategoryNameExists(name);
    }
    #endregion

    #region Local Events Method
    private async Task PublishProviderCategoryCreatedLocalEventAsync(ProviderCategoryEntity entity)
    {
        // Because publishing is deferred until the unit of work completes, the log line below
        // records that the event was queued, not that it was handled.
        await LocalEventBus.PublishAsync(new ProviderCategoryCreatedLocalEto
        {
            TenantId = CurrentTenant.Id,
            Id = entity.Id,
            Code = entity.Code,
            Name = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        }, onUnitOfWorkComplete: true);

        Logger.LogInformation("Provider Category Created Local Event In Masterdata Module Published");
    }

    private async Task PublishProviderCategoryUpdatedLocalEventAsync(ProviderCategoryEntity entity)
    {
        await LocalEventBus.PublishAsync(new ProviderCategoryUpdatedLocalEto
        {
            TenantId = CurrentTenant.Id,
            Id = entity.Id,
            Code = entity.Code,
            Name = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        }, onUnitOfWorkComplete: true);

        Logger.LogInformation("Provider Category Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishProviderCategoryDeletedLocalEventAsync(Guid id)
    {
        // TenantId comes from the ambient tenant and not from the deleted entity.
        await LocalEventBus.PublishAsync(new ProviderCategoryDeletedLocalEto
        {
            TenantId = CurrentTenant.Id,
            Id = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        }, onUnitOfWorkComplete: true);

        Logger.LogInformation("Provider Category Deleted Local Event In Masterdata Module Published");
    }
    #endregion
}
