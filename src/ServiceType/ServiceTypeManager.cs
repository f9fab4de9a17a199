/*
 * Domain service for service types that wraps repository reads and writes in FluentResults values
 * and rejects a Code or Name that another record already has by querying the repository before
 * inserting or changing them. Create and Update run the code check before the name check and stop
 * at the first clash with localized error 410, so a record clashing on both reports only the code.
 * Each successful write queues a local event, delivered only after the unit of work completes, and
 * logs a message. A missing id on delete yields error 411.
 */
using FluentResults;
using Melteria.Masterdata.Args.ServiceType;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.ServiceType;

public class ServiceTypeManager : DomainService
{
    /// <summary>
    /// Used for every lookup, uniqueness query and write in this service.
    /// </summary>
    private readonly IRepository<ServiceTypeEntity, Guid> ServiceTypeRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    public ServiceTypeManager(
        IRepository<ServiceTypeEntity, Guid> serviceTypeRepository,
        IStringLocalizer<MasterdataResource> localizer,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser)
    {
        ServiceTypeRepository = serviceTypeRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }

    /// <summary>
    /// Always returns Ok; no failed Result is built here for a missing id.
    /// </summary>
    public async Task<Result<ServiceTypeEntity>> GetAsync(Guid id)
    {
        var serviceType = await ServiceTypeRepository.GetAsync(id);
        return Result.Ok(serviceType);
    }

    public async Task<Result<IQueryable<ServiceTypeEntity>>> GetQueryableAsync()
    {
        // Inactive service types are left out of this query, while GetAsync still returns them.
        var queryable = (await ServiceTypeRepository.GetQueryableAsync()).Where(x => x.IsActive == true);
        return Result.Ok(queryable);
    }

    public async Task<Result<ServiceTypeEntity>> CreateAsync(ServiceTypeEntity entity)
    {
        if (await IsServiceTypeCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Service Type", "code '" + entity.Code + "'"].Value);
        }

        if (await IsServiceTypeNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Service Type", "name '" + entity.Name + "'"].Value);
        }

        await ServiceTypeRepository.InsertAsync(entity);
        await PublishServiceTypeCreatedLocalEventAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<ServiceTypeEntity>> UpdateAsync(ServiceTypeEntity entity, UpdateServiceTypeArgs args)
    {
        // A code is rejected only when it is given, differs from the current one and already
        // exists: with current code A, passing A or null passes, and passing B fails if any record
        // has B.
        if (await NotValidServiceTypeCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Service Type", "code '" + args.Code + "'"].Value);
        }

        if (await NotValidServiceTypeNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Service Type", "name '" + args.Name + "'"].Value);
        }

        // Null args keep the stored values, so a partial update changes only the fields supplied.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;

        var updatedEntity = await ServiceTypeRepository.UpdateAsync(entity);
        await PublishServiceTypeUpdatedLocalEventAsync(updatedEntity);
        return Result.Ok(updatedEntity);
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // Checked first so that an unknown id returns localized error 411 instead of reaching
        // DeleteAsync.
        if (!(await ServiceTypeRepository.AnyAsync(a => a.Id == id)))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Service Type", id].Value);
        }

        await ServiceTypeRepository.DeleteAsync(id);
        await PublishServiceTypeDeletedLocalEventAsync(id);
        return Result.Ok();
    }

    private async Task<bool> IsServiceTypeCodeExists(string code)
    {
        // The result is true when a record with exactly this code is found, which is what callers
        // treat as a clash.
        var isCodeNotExists = await ServiceTypeRepository.AnyAsync(x => x.Code == code);
        return isCodeNotExists;
    }

    private async Task<bool> NotValidServiceTypeCodeForUpdate(string entityCode, string code)
    {
        // The && chain short-circuits, so the repository is queried only when the new code is
        // non-null and differs from the entity's.
        var isNotValidServiceTypeCode =
            code != null &&
            entityCode != code &&
            await IsServiceTypeCodeExists(code);
        return isNotValidServiceTypeCode;
    }

    private async Task<bool> IsServiceTypeNameExists(string name)
    {
        // True when any record already has this exact name.
        var isNameNotExists = await ServiceTypeRepository.AnyAsync(x => x.Name == name);
        return isNameNotExists;
    }

    private async Task<bool> NotValidServiceTypeNameForUpdate(string entityName, string name)
    {
        // Mirrors the code rule: a null or unchanged name never queries the repository and never
        // fails.
        var isNotValidServiceTypeName =
            name != null &&
            entityName != name &&
            await IsServiceTypeNameExists(name);
        return isNotValidServiceTypeName;
    }

    private async Task PublishServiceTypeCreatedLocalEventAsync(ServiceTypeEntity entity)
    {
        // Carries the code and name besides the id; the delete event carries only the id.
        await LocalEventBus.PublishAsync(
            new ServiceTypeCreatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ServiceTypeId = entity.Id,
                ServiceTypeCode = entity.Code,
                ServiceTypeName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }, onUnitOfWorkComplete: true);

        Logger.LogInformation("Service Type Created Local Event In Masterdata Module Published");
    }

    private async Task PublishServiceTypeUpdatedLocalEventAsync(ServiceTypeEntity entity)
    {
        await LocalEventBus.PublishAsync(
            new ServiceTypeUpdatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ServiceTypeId = entity.Id,
                ServiceTypeCode = entity.Code,
                ServiceTypeName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }, onUnitOfWorkComplete: true);

        Logger.LogInformation("Service Type Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishServiceTypeDeletedLocalEventAsync(Guid id)
    {
        // Carries only the id, which is all DeleteAsync passes in.
        await LocalEventBus.PublishAsync(
            new ServiceTypeDeletedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ServiceTypeId = id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }, onUnitOfWorkComplete: true);

        Logger.LogInformation("Service Type Deleted Local Event In Masterdata Module Published");
    }
}
