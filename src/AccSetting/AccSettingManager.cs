/*
 * Implements the domain operations for account settings on top of an ABP repository: single read,
 * active-only queries, create, partial update and delete. Each write goes to the repository first.
 * It then queues a local event carrying only the setting id, the current tenant id and the current
 * user, set to fire when the unit of work completes, so a handler must reload the entity if it
 * needs its fields. Results use FluentResults; only DeleteAsync returns a failed Result, and other
 * failures surface as repository exceptions.
 */
using FluentResults;
using Melteria.Masterdata.Localization;
using Volo.Abp.Domain.Services;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.Extensions.Localization;
using Volo.Abp.EventBus.Local;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Domain.Repositories;
using Melteria.Masterdata.Extensions;
using Volo.Abp.Users;
using Melteria.Masterdata.Args.AccSetting;

namespace Melteria.Masterdata.AccSetting;

/// <summary>
/// Manager for the <see cref="AccSettingEntity"/> object that contains the domain logic and validation 
/// </summary>
public class AccSettingManager : DomainService, IAccSettingManager
{
    #region Fields
    private readonly IRepository<AccSettingEntity, Guid> Repository;
    private readonly ILocalEventBus LocalEventBus;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ICurrentUser CurrentUser;
    #endregion

    public AccSettingManager(IRepository<AccSettingEntity, Guid> repository, ILocalEventBus localEventBus, IStringLocalizer<MasterdataResource> localizer, ICurrentUser currentUser)
    {
        Repository = repository;
        LocalEventBus = localEventBus;
        Localizer = localizer;
        CurrentUser = currentUser;
    }

    #region Get

    /// <summary>
    /// Get AccSetting entity by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task<Result<AccSettingEntity>> GetAsync(Guid id)
    {
        // ABP's GetAsync throws EntityNotFoundException for an unknown id, so this Result is
        // always Ok; unlike GetQueryableAsync it also returns inactive settings.
        var response = await Repository.GetAsync(id);

        return Result.Ok(response);
    }

    #endregion

    #region Query

    /// <summary>
    /// Create Filtered Query based on the given parameter
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public async Task<Result<IQueryable<AccSettingEntity>>> CreateFilteredQuery(AccSettingCreateFilteredQueryArgs args)
    {
        // Builds on the active-only queryable, so the IsActive filter below narrows rows that are
        // already active; nothing runs against the database until the query is enumerated.
        var query = (await GetQueryableAsync()).Value;

        // A null IsActive adds no extra filter.
        if (args.IsActive != null)
            query = query.Where(x => x.IsActive == args.IsActive);

        return Result.Ok(query);
    }

    /// <summary>
    /// Get AccSetting queryable
    /// </summary>
    /// <returns></returns>
    public async Task<Result<IQueryable<AccSettingEntity>>> GetQueryableAsync()
    {
        var queryable = await Repository.GetQueryableAsync();

        // Every query built on this method excludes inactive settings; ABP's soft-delete data
        // filter already drops deleted rows.
        return Result.Ok(queryable.Where(x => x.IsActive == true));
    }
    #endregion

    #region Create/Update/Delete

    /// <summary>
    /// Create AccSetting
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    public async Task<Result<AccSettingEntity>> CreateAsync(AccSettingEntity entity)
    {
        // No autoSave is requested, so the row is written when the surrounding unit of work saves,
        // the same moment the queued event fires.
        await Repository.InsertAsync(entity);

        await PublishAccSettingCreatedLocalEventAsync(entity);

        return Result.Ok(entity);
    }

    /// <summary>
    /// Update AccSetting
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="input"></param>
    /// <returns></returns>
    public async Task<Result<AccSettingEntity>> UpdateAsync(AccSettingEntity entity, UpdateAccSettingArgs input)
    {
        // Each field uses ?? so a null in input keeps the stored value: with a stored CashAccId of
        // 5, an input of null leaves 5 and an input of 7 sets 7. A field therefore cannot be
        // cleared back to null through this method.
        entity.IsActive = input.IsActive ?? entity.IsActive;
        entity.CashAccId = input.CashAccId ?? entity.CashAccId;
        entity.RevenueAccId = input.RevenueAccId ?? entity.RevenueAccId;
        entity.InPatientServiceAccId = input.InPatientServiceAccId ?? entity.InPatientServiceAccId;
        entity.OutPatientServiceAccId = input.OutPatientServiceAccId ?? entity.OutPatientServiceAccId;

        // Update the AccSetting
        var updatedEntity = await Repository.UpdateAsync(entity);

        await PublishAccSettingUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Delete AccSetting
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task<Result> DeleteAsync(Guid id)
    {
        // check if entity exist 
        var entityExist = await Repository.AnyAsync(a => a.Id == id);
        // Checked first so an unknown id gives a failed Result instead of reaching the repository
        // delete; soft-deleted rows are filtered out, so deleting the same id twice fails the
        // second time.
        if (!entityExist)
        {
            // The entity name and the id are passed as format arguments for the localized error
            // text.
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "AccSetting", id]);
        }

        // The entity is full-audited and so soft-deletable, so ABP marks it deleted instead of
        // removing the row.
        await Repository.DeleteAsync(id);

        await PublishAccSettingDeletedLocalEventAsync(id);

        return Result.Ok();
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Tenant and user are read at publish time from DomainService.CurrentTenant and CurrentUser,
    /// so both reflect the caller of the manager method.
    /// </summary>
    private async Task PublishAccSettingCreatedLocalEventAsync(AccSettingEntity entity)
    {
        // onUnitOfWorkComplete: true defers delivery until the unit of work completes, so a
        // rolled-back create sends no event.
        await LocalEventBus.PublishAsync(
           new AccSettingCreatedLocalEto
           {
               TenantId = CurrentTenant.Id,
               AccSettingId = entity.Id,
               CurrentUser = CurrentUser.ToCustomCurrentUser()
           },
           onUnitOfWorkComplete: true
       );
        // Logged as soon as PublishAsync returns, which may be before the deferred event reaches
        // its handlers.
        Logger.LogInformation("Acc Setting Created Local Event In Masterdata Module Published");
    }

    private async Task PublishAccSettingUpdatedLocalEventAsync(AccSettingEntity entity)
    {
        await LocalEventBus.PublishAsync(
            new AccSettingUpdatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                AccSettingId = entity.Id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            },
            onUnitOfWorkComplete: true
        );
        Logger.LogInformation("Acc Setting Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishAccSettingDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(
           new AccSettingDeletedLocalEto
           {
               TenantId = CurrentTenant.Id,
               AccSettingId = id,
               CurrentUser = CurrentUser.ToCustomCurrentUser()
           },
           onUnitOfWorkComplete: true
       );

        Logger.LogInformation("Acc Setting Deleted Local Event In Masterdata Module Published");
    }
    #endregion
}
