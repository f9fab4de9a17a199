/*
 * Domain service that reads, creates, updates and deletes service prices through one repository
 * and returns FluentResults values. After each write it queues a local event, which the bus
 * delivers only once the surrounding unit of work completes. Reads pass the repository result
 * straight through. Writes call the repository first and then the matching private publish method,
 * which also logs. Delete is the only operation here that builds a failed Result.
 */
using FluentResults;
using Melteria.Masterdata.Args.ServicePrice;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.ServicePrice;

public class ServicePriceManager : DomainService
{
    private readonly IRepository<ServicePriceEntity, Guid> Repository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    public ServicePriceManager(
        IRepository<ServicePriceEntity, Guid> servicePriceRepository,
        IStringLocalizer<MasterdataResource> localizer,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser)
    {
        Repository = servicePriceRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }

    /// <summary>
    /// Always wraps the repository result in Ok; this method builds no failed Result for a missing
    /// id.
    /// </summary>
    public async Task<Result<ServicePriceEntity>> GetAsync(Guid id)
    {
        var servicePrice = await Repository.GetAsync(id);
        return Result.Ok(servicePrice);
    }

    public async Task<Result<IQueryable<ServicePriceEntity>>> GetQueryableAsync()
    {
        // Only active prices reach callers of this query, unlike GetAsync, which returns a record
        // whatever its IsActive value.
        var queryable = (await Repository.GetQueryableAsync()).Where(x => x.IsActive == true);
        return Result.Ok(queryable);
    }

    public async Task<Result<ServicePriceEntity>> CreateAsync(ServicePriceEntity entity)
    {
        await Repository.InsertAsync(entity);
        await PublishServicePriceCreatedLocalEventAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<ServicePriceEntity>> UpdateAsync(ServicePriceEntity entity, UpdateServicePriceArgs input)
    {
        // A null input field keeps the stored value: with Price 50, an input Price of null leaves
        // 50, while an input Price of 0 writes 0.
        entity.IsActive = input.IsActive ?? entity.IsActive;
        entity.CrossTenantId = input.CrossTenantId ?? entity.CrossTenantId;
        entity.Price = input.Price ?? entity.Price;
        entity.Type = input.Type ?? entity.Type;

        var updatedEntity = await Repository.UpdateAsync(entity);
        await PublishServicePriceUpdatedLocalEventAsync(updatedEntity);
        return Result.Ok(updatedEntity);
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // The existence check lets a missing id come back as a failed Result carrying localized
        // error 411, formatted with the entity label and the id.
        if (!(await Repository.AnyAsync(a => a.Id == id)))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "ServicePrice", id].Value);
        }

        await Repository.DeleteAsync(id);
        await PublishServicePriceDeletedLocalEventAsync(id);
        return Result.Ok();
    }

    private async Task PublishServicePriceCreatedLocalEventAsync(ServicePriceEntity entity)
    {
        // The event takes the tenant id from the ambient CurrentTenant, not from the entity, and
        // is held until the unit of work completes.
        await LocalEventBus.PublishAsync(
            new ServicePriceCreatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ServicePriceId = entity.Id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }, onUnitOfWorkComplete: true);

        // Logged once the event is queued, which can be before any handler actually runs.
        Logger.LogInformation("Service Price Created Local Event In Masterdata Module Published");
    }

    private async Task PublishServicePriceUpdatedLocalEventAsync(ServicePriceEntity entity)
    {
        await LocalEventBus.PublishAsync(
            new ServicePriceUpdatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ServicePriceId = entity.Id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }, onUnitOfWorkComplete: true);

        Logger.LogInformation("Service Price Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishServicePriceDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(
            new ServicePriceDeletedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ServicePriceId = id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }, onUnitOfWorkComplete: true);

        Logger.LogInformation("Service Price Deleted Local Event In Masterdata Module Published");
    }
}
