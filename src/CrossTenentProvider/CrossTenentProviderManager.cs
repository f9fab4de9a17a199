/*
 * Reads, creates, updates and deletes cross-tenant provider records through a repository. After
 * each write it publishes a matching local event carrying the current tenant, the record id and
 * the current user. Results are wrapped in FluentResults, and only deleting a missing id yields a
 * failed Result, with a localized message. The queryable it hands out is limited to active
 * records, whereas GetAsync fetches by id whatever the flag.
 */
using FluentResults;
using Melteria.Masterdata.Args.CrossTenentProvider;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.CrossTenentProvider;

public class CrossTenentProviderManager : DomainService
{
    private readonly IRepository<CrossTenentProviderEntity, Guid> Repository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    public CrossTenentProviderManager
    (
        IRepository<CrossTenentProviderEntity, Guid> repository,
        IStringLocalizer<MasterdataResource> localizer,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser
    )
    {
        Repository = repository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }
    public async Task<Result<CrossTenentProviderEntity>> GetAsync(Guid id)
    {
        // There is no failure path here: a missing id is left to the ABP repository's GetAsync,
        // which throws rather than returning a failed Result.
        var result = await Repository.GetAsync(id);
        return Result.Ok(result);
    }
    public async Task<Result<IQueryable<CrossTenentProviderEntity>>> GetQueryableAsync()
    {
        var queryable = await Repository.GetQueryableAsync();

        // Only active rows are exposed, so any further query a caller builds on this cannot see
        // inactive providers.
        queryable = queryable.Where(x => x.IsActive == true);

        return Result.Ok(queryable);
    }
    public async Task<Result<CrossTenentProviderEntity>> CreateAsync(CrossTenentProviderEntity entity)
    {
        // The insert has no uniqueness check, and the created event is published only after the
        // insert call returns.
        await Repository.InsertAsync(entity);

        await PublishCrossTenentProviderCreatedLocalEventAsync(entity);

        return Result.Ok(entity);
    }
    public async Task<Result<CrossTenentProviderEntity>> UpdateAsync(CrossTenentProviderEntity entity, UpdateCrossTenentProviderArgs input)
    {

        // A null input field keeps the current value, so a partial update changes only the
        // supplied fields. For example, input with only NameEnglish set leaves IsActive,
        // CrossTenantId and NameArabic as they were.
        entity.IsActive = input.IsActive ?? entity.IsActive;
        entity.CrossTenantId = input.CrossTenantId ?? entity.CrossTenantId;
        entity.NameArabic = input.NameArabic ?? entity.NameArabic;
        entity.NameEnglish = input.NameEnglish ?? entity.NameEnglish;
        var updatedEntity = await Repository.UpdateAsync(entity);

        // The event is built from the entity the repository returned, so it reflects the saved
        // state.
        await PublishCrossTenentProviderUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // Checking existence first lets a missing id return a failed Result with error 411 instead
        // of reaching the repository delete.
        var existed = await Repository.AnyAsync(a => a.Id == id);

        if (!existed)
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "CrossTenentProvider", id]);
        }

        await Repository.DeleteAsync(id);

        // The event carries only the id, since the record is already deleted when it is published.
        await PublishCrossTenentProviderDeletedLocalEventAsync(id);

        return Result.Ok();
    }
    private async Task PublishCrossTenentProviderCreatedLocalEventAsync(CrossTenentProviderEntity entity)
    {
        await LocalEventBus.PublishAsync(
                new CrossTenentProviderCreatedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    CrossTenentProviderId = entity.Id,
                    NameArabic = entity.NameArabic,
                    NameEnglish = entity.NameEnglish,
                    CurrentUser = CurrentUser.ToCustomCurrentUser()
                }
            );

        Logger.LogInformation("Cross Tenent Provider Created Local Event In Masterdata Module Published");
    }
    private async Task PublishCrossTenentProviderUpdatedLocalEventAsync(CrossTenentProviderEntity entity)
    {
        await LocalEventBus.PublishAsync(
                new CrossTenentProviderUpdatedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    CrossTenentProviderId = entity.Id,
                    NameArabic = entity.NameArabic,
                    NameEnglish = entity.NameEnglish,
                    CurrentUser = CurrentUser.ToCustomCurrentUser(),
                }
            );

        Logger.LogInformation("Cross Tenent Provider Updated Local Event In Masterdata Module Published");
    }
    private async Task PublishCrossTenentProviderDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(
                new CrossTenentProviderDeletedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    CrossTenentProviderId = id,
                    CurrentUser = CurrentUser.ToCustomCurrentUser()
                }
            );

        Logger.LogInformation("Cross Tenent Provider Deleted Local Event In Masterdata Module Published");
    }
}
