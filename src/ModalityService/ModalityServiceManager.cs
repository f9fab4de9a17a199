/*
 * Creates, updates, deletes and bulk-replaces modality–service links through their repository,
 * returning FluentResults values. The create, update, delete and bulk-replace paths write to the
 * repository first and only then publish a local event, so a write that throws raises no event.
 * Each event carries the current tenant id and a converted snapshot of the current user. The three
 * repository wrappers publish nothing and turn any exception into a failed Result that holds only
 * the exception message.
 */
using System.Linq.Expressions;
using FluentResults;
using Melteria.Masterdata.Args.ModalityService;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.ModalityService;

#region

 

#endregion

public class ModalityServiceManager : DomainService
{
    #region Ctor

    public ModalityServiceManager(IModalityServiceRepository modalityServiceRepository,
        IStringLocalizer<MasterdataResource> localizer, ICurrentUser currentUser, ILocalEventBus localEventBus)
    {
        ModalityServiceRepository = modalityServiceRepository;
        Localizer = localizer;
        CurrentUser = currentUser;
        LocalEventBus = localEventBus;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Wraps the repository result in a successful Result; a missing id is not turned into a
    /// failure here, so whatever the repository does for it reaches the caller.
    /// </summary>
    public async Task<Result<ModalityServiceEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await ModalityServiceRepository.GetAsync(id));
    }

    /// <summary>
    /// Returns the repository queryable with no Active filter, unlike NationalityManager, so
    /// callers add their own conditions.
    /// </summary>
    public async Task<Result<IQueryable<ModalityServiceEntity>>> GetQueryableAsync()
    {
        return Result.Ok(await ModalityServiceRepository.GetQueryableAsync());
    }

    /// <summary>
    /// Inserts, then publishes the created event, and returns the same instance that was passed in.
    /// </summary>
    public async Task<Result<ModalityServiceEntity>> CreateAsync(ModalityServiceEntity entity)
    {
        await ModalityServiceRepository.InsertAsync(entity);

        await PublishModalityServiceCreatedLocalEventAsync(entity);

        return Result.Ok(entity);
    }

    /// <summary>
    /// Overwrites Active, SuspensionNotes and TimeConsumed from args, including null notes, and
    /// leaves Modality and Service untouched; the event uses the entity the repository returned.
    /// </summary>
    public async Task<Result<ModalityServiceEntity>> UpdateAsync(ModalityServiceEntity entity,
        UpdateModalityServiceArgs args)
    {
        entity.Active = args.Active;
        entity.SuspensionNotes = args.SuspensionNotes;
        entity.TimeConsumed = args.TimeConsumed;

        var updatedEntity = await ModalityServiceRepository.UpdateAsync(entity);

        await PublishModalityServiceUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // Checks existence first, so a missing id yields a localized 411 failure naming the id and
        // publishes no event.
        var exists = await ModalityServiceRepository.AnyAsync(a => a.Id == id);
        if (!exists)
        {
            var validationErrorMessage = Localizer["ErrorCode:Masterdata:411", "Modality Service", id];
            return Result.Fail(validationErrorMessage);
        }

        await ModalityServiceRepository.DeleteAsync(id);

        await PublishModalityServiceDeletedLocalEventAsync(id);

        return Result.Ok();
    }


    /// <summary>
    /// Deletes by modality id in one repository call and publishes no event; any exception becomes
    /// a failed Result with just its message.
    /// </summary>
    public async Task<Result> DeleteModalityServiceAsync(Guid modalityId)
    {
        try
        {
            await ModalityServiceRepository.DeleteModalityServiceAsync(modalityId);

            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    /// <summary>
    /// Passes the service details to the repository in one call, publishes no event and turns any
    /// exception into a failed Result with its message.
    /// </summary>
    public async Task<Result> UpdateServiceValueObjectAsync(ModalityServiceValueObjectArgs service)
    {
        try
        {
            await ModalityServiceRepository.UpdateServiceValueObjectAsync(service);

            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    /// <summary>
    /// Same pattern as UpdateServiceValueObjectAsync, applied to modality details.
    /// </summary>
    public async Task<Result> UpdateModalityValueObjectAsync(ModalityServiceModalityValueObjectArgs modality)
    {
        try
        {
            await ModalityServiceRepository.UpdateModalityValueObjectAsync(modality);

            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }
    
    public async Task<Result> UpdateManyModalityServicesAsync(Guid modalityId, List<ModalityServiceEntity> entities)
    {
        // An empty list returns success before any query, so the existing links stay in place
        // rather than being cleared.
        if (!entities.Any())
        {
            return Result.Ok();
        }
        
        try
        {
            // Loads every stored link whose Modality.Id matches; e.g. three stored links are all
            // removed before the new list is inserted, whatever the list's size.
            var existingEntities = (await ModalityServiceRepository.GetQueryableAsync()).Where(x=> x.Modality.Id==modalityId).ToList();
            
            await ModalityServiceRepository.BulkDeleteAsync(existingEntities);
            
            await ModalityServiceRepository.BulkInsertAsync(entities);

            // Reached only after the delete and the insert both succeed; if either throws, the
            // catch returns a failed Result and no event goes out.
            await PublishModalityTimeConsumedUploadedEventAsync(modalityId);
            
            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }


    #region  Local Event Publish

    /// <summary>
    /// The payload carries only the link id, the tenant and the user snapshot, not the entity's
    /// values.
    /// </summary>
    private async Task PublishModalityServiceCreatedLocalEventAsync(ModalityServiceEntity entity)
    {
        await LocalEventBus.PublishAsync(new ModalityServiceCreatedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            ModalityServiceId = entity.Id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Modality Service Created Local Event In Masterdata Module Published");
    }

    private async Task PublishModalityServiceUpdatedLocalEventAsync(ModalityServiceEntity entity)
    {
        await LocalEventBus.PublishAsync(new ModalityServiceUpdatedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            ModalityServiceId = entity.Id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Modality Service Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishModalityServiceDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(new ModalityServiceDeletedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            ModalityServiceId = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Modality Service Deleted Local Event In Masterdata Module Published");
    }

    /// <summary>
    /// Announces a bulk replacement by modality id rather than by individual link ids.
    /// </summary>
    private async Task PublishModalityTimeConsumedUploadedEventAsync(Guid modalityId)
    {
        await LocalEventBus.PublishAsync(new ModalityServicesUploadedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            ModalityId = modalityId,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        
        
        Logger.LogInformation("Modality Services Uploaded In Masterdata Module Published");
    }

    #endregion

    #endregion


    #region Privates

    private readonly IModalityServiceRepository ModalityServiceRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    #endregion
}
