/*
 * Manages the rows that link a service to a coverage plan with its prices. It checks input, writes
 * through the repository, and then publishes in-process events on the local event bus. Many writes
 * publish a per-plan action log event. Single-row create, update and delete also publish an event
 * with the row id and the tenant id, or an empty Guid when there is no tenant. A price is a base
 * price scaled by a main price list's percentage, then split by coverage percentage into insurance
 * and patient shares. Lock flags on the plan and the row keep rows out of price-list updates.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using FluentResults;
using Volo.Abp.Users;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.Args.CoveragePlanService;
using Melteria.Masterdata.LocalEventArgs.CoveragePlanService;
using Melteria.Masterdata.LocalEventArgs.CoveragePlan;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Enums;
using Volo.Abp.Domain.Repositories;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace Melteria.Masterdata.CoveragePlanService;

/// <summary>
/// Outcomes are FluentResults. Methods with a try block return a failed result holding the
/// exception message, while the others let repository and event bus exceptions propagate.
/// Business-rule failures carry a localized error code message.
/// </summary>
public class CoveragePlanServiceManager : DomainService
{
    private readonly ICoveragePlanServiceRepository Repository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly IStringLocalizer<MasterdataResource> Localizer;
    /// <summary>
    /// Supplies the creator id and name for log events; a missing id is logged as an empty Guid.
    /// </summary>
    private readonly ICurrentUser CurrentUser;

    public CoveragePlanServiceManager(ICoveragePlanServiceRepository repository, ILocalEventBus localEventBus, IStringLocalizer<MasterdataResource> localizer, ICurrentUser currentUser)
    {
        Repository = repository;
        LocalEventBus = localEventBus;
        Localizer = localizer;
        CurrentUser = currentUser;
    }

    public async Task<Result<CoveragePlanServiceEntity>> GetAsync(Guid id)
    {
        try
        {
            // Any exception from the lookup, including the one the repository raises for an id
            // with no row, becomes a failed result with only the exception message.
            var coveragePlanService = await Repository.GetAsync(id);

            return Result.Ok(coveragePlanService);
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result<IQueryable<CoveragePlanServiceEntity>>> GetQueryableAsync()
    {
        // The query is returned unexecuted, so filtering runs in the database when the caller
        // enumerates it; nothing here catches errors.
        var result = await Repository.GetQueryableAsync();

        return Result.Ok(result);
    }

    public async Task<Result<CoveragePlanServiceEntity>> CreateAsync(CoveragePlanServiceEntity entity)
    {
        // A plan may hold each service only once. The match is on the pair of plan id and service
        // id, so the same service in another plan is allowed. entity.CoveragePlan and
        // entity.Service must be set, since their ids are read to build this query.
        var isExist = await Repository.AnyAsync(a => a.CoveragePlan.Id == entity.CoveragePlan.Id && a.Service.Id == entity.Service.Id);

        if (isExist)
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Coverage Plan Service", "Service"]);
        }

        await Repository.InsertAsync(entity);

        // The log event goes out before the created event, and both go out only after the insert
        // returns. An exception from any of them propagates, as this method has no try block.
        await CoveragePlanServiceActionDoneLocalEventAsync(entity.CoveragePlan.Id, CoveragePlanLogActionEnum.AddedNewService, entity);

        // CurrentTenant and Logger come from the DomainService base; a call with no current tenant
        // sends an empty Guid.
        await LocalEventBus.PublishAsync(new CoveragePlanServiceCreatedEto { CoveragePlanServiceId = entity.Id, TenantId = CurrentTenant.Id ?? Guid.Empty });

        Logger.LogInformation("CoveragePlanServiceCreated Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(CreateAsync));

        return Result.Ok(entity);
    }

    public async Task<Result> UpdateCoveragePlanSyncAsync(List<Guid> ids, bool enableSync)
    {
        // Fails only when none of the ids match a row; if some exist, the repository update runs
        // for the whole list. An empty list never matches and fails with an empty id list in the
        // message.
        var isExist = await Repository.AnyAsync(a => ids.Contains(a.Id));

        if (!isExist)
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Coverage Plan", string.Join(",", ids.Select(guid => guid.ToString()))]);
        }

        await Repository.UpdateCoveragePlanSyncAsync(ids, enableSync);

        return Result.Ok();
    }

    public async Task<Result> CreateManyAsync(List<CoveragePlanServiceEntity> entities, Guid coveragePlanId)
    {
        try
        {
            // An upsert, so rows whose ids already exist are updated rather than rejected, and no
            // plan-service duplicate check runs here as it does in CreateAsync.
            await Repository.BulkInsertOrUpdateAsync(entities);

            // One log event covers the whole batch, keyed by the coverage plan id given by the
            // caller rather than read from the entities. Exceptions from the write or the events
            // are caught below, so a failed result can follow a completed write.
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.CreatedManyServices);

            await LocalEventBus.PublishAsync(new ManyCoveragePlanServiceCreatedEto { CoveragePlanServiceIds = entities.Select(x => x.Id).ToList(), TenantId = CurrentTenant.Id ?? Guid.Empty });

            Logger.LogInformation("ManyCoveragePlanServiceCreatedEto Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(CreateAsync));

            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }

    }

    public async Task<Result> UpdateManyCoveragePlanServicesAsync(Guid coveragePlanId, List<CoveragePlanServiceEntity> entities, CoveragePlanServiceAction action)
    {
        // An empty list returns success without touching stored rows, so this cannot be used to
        // clear a plan.
        if (!entities.Any())
        {
            return Result.Ok();
        }

        try
        {
            var query = await Repository.GetQueryableAsync();
            // The plan's current rows are loaded into memory, then deleted and replaced wholesale
            // by the given entities rather than merged. If BulkInsertAsync throws after the
            // delete, the failure is returned and the delete is not undone here.
            var items = query.Where(x => x.CoveragePlan.Id == coveragePlanId).ToList();

            await Repository.BulkDeleteAsync(items);

            await Repository.BulkInsertAsync(entities);

            // The action is mapped only after the write, so an action outside the three mapped
            // ones throws here and is caught as a failed result after the rows were already
            // replaced.
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, ToCoveragePlanLogActionEnum(action));

            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result<CoveragePlanServiceEntity>> UpdateAsync(CoveragePlanServiceEntity entity, UpdateCoveragePlanServiceArgs args)
    {
        // Compared against the price the row has after this update: the args price where the two
        // lock checks below apply it, else the stored one.
        var servicePrice = (entity.CoveragePlan.LockSynchronization || entity.LockSynchronization) && (NotMainPriceListService(entity.MainPriceList) || entity.LockSynchronization)
            ? args.ServicePrice : entity.ServicePrice;
        // Example: stored price 100, args price 80, deposit 90. With the row locked, servicePrice
        // is 80 and the update fails. With neither the plan nor the row locked, it is 100 and the
        // check passes.
        if (args.Deposit > servicePrice)
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:427"]);
        }

        // The change log must be built here, before any setter runs, because it diffs the stored
        // values against args; built later it would find nothing changed.
        var logs = GetCoveragePlanServiceUpdatedLocalEvents(entity.CoveragePlan.Id, entity, args);

        // Price and percentage fields change only when the plan or the row is locked; otherwise
        // their args values are ignored. The row lock read here is the stored one, before
        // args.LockSynchronization is copied below. So unlocking and editing prices in one call
        // still applies the prices, while locking and editing in one call does not.
        if (entity.CoveragePlan.LockSynchronization || entity.LockSynchronization)
        {
            // A row priced from a main price list keeps its stored service price under a plan lock
            // alone. Only a row lock, or having no main price list, lets the args price through;
            // the other price fields still apply.
            if (NotMainPriceListService(entity.MainPriceList) || entity.LockSynchronization)
            {
                entity.SetServicePrice(args.ServicePrice);
            }
            entity.SetInsuranceCoveragePercentage(args.InsuranceCoveragePercentage);
            entity.SetPatientPercentage(args.PatientPercentage);
            entity.SetInsuranceCoveragePrice(args.InsuranceCoveragePrice);
            entity.SetPatientPrice(args.PatientPrice);
            entity.SetDeposit(args.Deposit);
            // Marks the prices as hand-set whenever this branch runs, even if the args values
            // equal the stored ones.
            entity.PriceEditedManually = true;
        }


        // These fields are copied on every update regardless of the lock flags.
        entity.ProviderServiceCode = args.ProviderServiceCode;
        entity.LockSynchronization = args.LockSynchronization;
        entity.Taxable = args.Taxable;
        entity.Discountable = args.Discountable;
        entity.PreAuthorization = args.PreAuthorization;
        entity.Refundable = args.Refundable;
        entity.SetRefundablePercentage(args.RefundablePercentage);
        entity.SetDefaultReportingTime(args.DefaultReportingTime);

        // Events follow the write: the per-field log events first, then the updated event. Neither
        // is published if the update throws.
        var updatedEntity = await Repository.UpdateAsync(entity);

        await CoveragePlanServiceUpdatedLocalEventAsync(logs);

        await LocalEventBus.PublishAsync(new CoveragePlanServiceUpdatedEto { CoveragePlanServiceId = entity.Id, TenantId = CurrentTenant.Id ?? Guid.Empty });

        Logger.LogInformation("CoveragePlanServiceUpdated Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(UpdateAsync));

        return Result.Ok(updatedEntity);
    }

    public async Task<Result<IQueryable<CoveragePlanServiceEntity>>> CreateFilteredQuery(Guid coveragePlanId, List<Guid> serviceIds, string serviceName = null, bool? lockSynchronization = null, string code = null)
    {
        var result = await Repository.CreateServicesFilteredQueryAsync(coveragePlanId, serviceIds, serviceName, lockSynchronization, code);

        return Result.Ok(result);
    }

    public async Task<Result<List<Guid>>> GetCoveragePlanIdsByServiceIdAsync(Guid serviceId)
    {
        var query = await Repository.GetQueryableAsync();
        // Yields one plan id per matching row, without Distinct, so a service listed twice in a
        // plan yields that plan id twice.
        var result = await query.Where(x => x.Service.Id == serviceId).Select(x => x.CoveragePlan.Id).ToListAsync();
        return Result.Ok(result);
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // The existence check turns a missing id into a localized failure before GetAsync is
        // reached.
        var isExist = await Repository.AnyAsync(a => a.Id == id);

        if (!isExist)
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Coverage Plan Service", id]);
        }

        // Loaded before the delete so the log event can still carry the service's id, codes and
        // name.
        var entity = await Repository.GetAsync(id);

        await Repository.DeleteAsync(id);

        await CoveragePlanServiceActionDoneLocalEventAsync(entity.CoveragePlan.Id, CoveragePlanLogActionEnum.RemovedService, entity);

        await LocalEventBus.PublishAsync(new CoveragePlanServiceDeletedEto { CoveragePlanServiceId = id, TenantId = CurrentTenant.Id ?? Guid.Empty });

        Logger.LogInformation("CoveragePlanService Deleted Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(DeleteAsync));

        return Result.Ok();
    }

    public async Task<Result> DeleteManyAsync(Guid coveragePlanId, List<Guid> ids)
    {
        // As in UpdateCoveragePlanSyncAsync, one existing id is enough to proceed. The deleted
        // event still lists every requested id, and coveragePlanId is taken from the caller, not
        // checked against the rows.
        var isExist = await Repository.AnyAsync(a => ids.Contains(a.Id));

        if (!isExist)
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Coverage Plan Service", string.Join(",", ids.Select(guid => guid.ToString()))]);
        }

        await Repository.DeleteManyAsync(ids);

        await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.RemovedManyServices);

        await LocalEventBus.PublishAsync(new CoveragePlanServiceManyDeletedEto { CoveragePlanServiceIds = ids, TenantId = CurrentTenant.Id ?? Guid.Empty });

        Logger.LogInformation("CoveragePlanServiceManyDeleted Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(DeleteManyAsync));

        return Result.Ok();
    }

    public async Task<Result> CoveragePlanServicesUpdateDataAsync(CreateUpdateCoveragePlanServiceValueObjectArgs args)
    {
        try
        {
            var query = await Repository.GetQueryableAsync();

            // Collected before ServicesUpdateAsync runs, because after the update the stored group
            // would equal args.ServiceGroupId and the change could no longer be seen. ToList runs
            // the query now.
            var serviceGroupChangedIds = query.Where(x => x.Service.Id == args.ServiceId && x.Service.ServiceGroupId != args.ServiceGroupId).Select(x => x.Id).ToList();

            await Repository.ServicesUpdateAsync(args);

            if (serviceGroupChangedIds.Count > 0)
            {
                // Unlike the other events, TenantId here is passed as nullable with no empty-Guid
                // fallback.
                await LocalEventBus.PublishAsync(new CoveragePlanServiceGroupUpdatedEto { TenantId = CurrentTenant.Id, CoveragePlanServiceIds = serviceGroupChangedIds });
            }

            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    /// <summary>
    /// Applies raisePercentage to every unlocked service priced from the given main price list. The
    /// stored price already carries the price list's own percentage, so the two compound. For example, 100
    /// raised by 10 gives 110; with a list increase of 5 the result is 115.5.
    /// </summary>
    public async Task<Result> RaiseMainPriceListServicesPriceAsync(Guid priceListId, decimal raisePercentage)
    {
        var query = await Repository.GetQueryableAsync();
        // Locked plans, locked rows and rows with no main price list are excluded. services stays
        // a deferred query, so the distinct id list, the loop and the later ToList each run it
        // against the database.
        var services = query.Where(x => x.MainPriceList != null && x.MainPriceList.Id == priceListId && !x.CoveragePlan.LockSynchronization && !x.LockSynchronization);

        var coveragePlanIds = services.Select(x => x.CoveragePlan.Id).Distinct().ToList();

        foreach (var coveragePlanService in services)
        {
            // Per row, 100 with a raise of 10 becomes 110; with a coverage percentage of 80, the
            // insurance share is 88 and the patient share 22.
            UpdateServicePrices(coveragePlanService, raisePercentage: raisePercentage);
        }

        await Repository.BulkUpdateAsync(services.ToList());


        foreach (var coveragePlanId in coveragePlanIds)
        {
            // One log event per affected plan, published only after the bulk update; a price list
            // with no matching rows produces none.
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.OverallServicesChanges);
        }

        return Result.Ok();
    }

    public async Task<Result> DiscountMainPriceListServicesPriceAsync(Guid priceListId, decimal discountPercentage)
    {
        var query = await Repository.GetQueryableAsync();

        var services = query.Where(x => x.MainPriceList != null && x.MainPriceList.Id == priceListId && !x.CoveragePlan.LockSynchronization && !x.LockSynchronization);

        var coveragePlanIds = services.Select(x => x.CoveragePlan.Id).Distinct().ToList();

        foreach (var coveragePlanService in services)
        {
            // Same selection and flow as RaiseMainPriceListServicesPriceAsync, with a discount
            // instead: 200 discounted by 25 becomes 150, and coverage 70 splits it into 105
            // insurance and 45 patient.
            UpdateServicePrices(coveragePlanService, discountPercentage: discountPercentage);
        }

        await Repository.BulkUpdateAsync(services.ToList());

        foreach (var coveragePlanId in coveragePlanIds)
        {
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.OverallServicesChanges);
        }

        return Result.Ok();
    }

    public async Task<Result> UpdateCoveragePlanPriceListAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        // Delegates the code and name refresh to the repository and always returns success; no log
        // or change event is published.
        await Repository.MainPriceListUpdateAsync(priceListId, priceListCode, priceListName);

        return Result.Ok();
    }

    public async Task<Result> UpdateCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId, decimal servicePrice, decimal deposit)
    {
        var query = await Repository.GetQueryableAsync();

        // Unlike the raise and discount paths, prices are recomputed from the given list price
        // rather than the stored one, so the list's percentage applies once. Example: price 100,
        // deposit 20, list increase 10 and coverage 80 give 110, deposit 22, insurance 88 and
        // patient 22.
        var coveragePlanServices = query.Where(x => x.Service.Id == serviceId && x.MainPriceList != null && x.MainPriceList.Id == priceListId && !x.CoveragePlan.LockSynchronization && !x.LockSynchronization);

        foreach (var coveragePlanService in coveragePlanServices)
        {
            // The fixed price passed is 0, so the list percentage always scales both the price and
            // the deposit.
            var (patientPrice, insuranceCoveragePrice, finalPrice, finalDeposit) = CalculateNewServicePrices(
                servicePrice,
                deposit,
                coveragePlanService.MainPriceList.Percentage,
                coveragePlanService.MainPriceList.CoveragePercentage,
                coveragePlanService.MainPriceList.IsIncrease,
                0);

            coveragePlanService.SetServicePrice(finalPrice);
            coveragePlanService.SetInsuranceCoveragePrice(insuranceCoveragePrice);
            coveragePlanService.SetPatientPrice(patientPrice);
            coveragePlanService.SetDeposit(finalDeposit);
        }

        // The query runs again here, and no action log event is published for these changes.
        await Repository.BulkUpdateAsync(coveragePlanServices.ToList());

        return Result.Ok();
    }

    public async Task<Result> UpdateCoveragePlanValueObjectAsync(CreateUpdateCoveragePlanValueObjectArgs args)
    {
        await Repository.CoveragePlanUpdateAsync(args);

        return Result.Ok();
    }

    public async Task<Result> AddPriceListServiceAsync(List<CreateCoveragePlanServiceArgs> args)
    {
        // AsNoTracking because in this method the query only feeds the existence checks below,
        // each of which runs its own Any query.
        var query = (await Repository.GetQueryableAsync()).AsNoTracking();

        var coveragePlanServicesList = new List<CoveragePlanServiceEntity>();

        foreach (var serviceArgs in args)
        {
            // A row is added only if the plan lacks the service, the plan is not locked and a main
            // price list is given. The check only sees stored rows, and inserts happen once after
            // the loop, so two args for the same plan and service both pass.
            if (!ServiceAlreadyExistsInTheSameCoveragePlan(query, serviceArgs.CoveragePlan.Id, serviceArgs.Service.ServiceId) && !serviceArgs.CoveragePlan.LockSynchronization && serviceArgs.MainPriceList != null)
            {
                // AddPriceData rewrites the prices on the caller's args object before the entity
                // is built from it.
                var newCoveragePlanServiceEntity = CoveragePlanServiceEntity.Create(AddPriceData(serviceArgs));

                coveragePlanServicesList.Add(newCoveragePlanServiceEntity);
            }
        }

        // The list is inserted even when empty, and no events are published.
        await Repository.InsertManyAsync(coveragePlanServicesList);

        return Result.Ok();
    }

    public async Task<Result> DeleteCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId)
    {
        await Repository.DeleteCoveragePlanPriceListServiceAsync(priceListId, serviceId);

        return Result.Ok();
    }

    public async Task<Result> UpdateCoveragePlanPriceListsAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        await Repository.MainPriceListUpdateAsync(priceListId, priceListCode, priceListName);

        return Result.Ok();
    }

    public async Task<Result> DeleteCoveragePlanServicesAsync(List<Guid> coveragePlanIds)
    {
        var query = await Repository.GetQueryableAsync();
        // Every row of each listed plan is loaded and deleted; with no try block, exceptions
        // propagate.
        var items = query.Where(x => coveragePlanIds.Contains(x.CoveragePlan.Id)).ToList();

        await Repository.BulkDeleteAsync(items);

        // A RemovedManyServices log event goes out for every plan id passed, including plans that
        // had no rows.
        foreach (var id in coveragePlanIds)
        {
            await CoveragePlanServiceActionDoneLocalEventAsync(id, CoveragePlanLogActionEnum.RemovedManyServices);
        }

        return Result.Ok();
    }

    public async Task<Result> BulkInsertAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds)
    {
        try
        {
            await Repository.BulkInsertAsync(entities);

            // The plan ids to log are supplied separately from the entities and are not checked
            // against them; each id gets one CreatedManyServices event after the insert.
            foreach (var id in coveragePlanIds)
            {
                await CoveragePlanServiceActionDoneLocalEventAsync(id, CoveragePlanLogActionEnum.CreatedManyServices);
            }

            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }

    }

    public async Task<Result> BulkInsertOrUpdateAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds)
    {
        try
        {
            await Repository.BulkInsertOrUpdateAsync(entities);

            // Each plan gets two log events in this order: CreatedManyServices, then
            // OverallServicesChanges.
            foreach (var coveragePlanId in coveragePlanIds)
            {
                await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.CreatedManyServices);
                await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.OverallServicesChanges);
            }

            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result> BulkUpdateAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds)
    {
        try
        {
            await Repository.BulkUpdateAsync(entities);
            // Events are published only once the update returns; an exception from either step is
            // caught and returned with its message.
            foreach (var id in coveragePlanIds)
            {
                await CoveragePlanServiceActionDoneLocalEventAsync(id, CoveragePlanLogActionEnum.OverallServicesChanges);
            }
            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result> BulkDeleteAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds)
    {
        try
        {
            await Repository.BulkDeleteAsync(entities);

            foreach (var id in coveragePlanIds)
            {
                await CoveragePlanServiceActionDoneLocalEventAsync(id, CoveragePlanLogActionEnum.RemovedManyServices);
            }

            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    private CoveragePlanServiceEntity UpdateServicePrices(
        CoveragePlanServiceEntity coveragePlanService,
        decimal? raisePercentage = null,
        decimal? discountPercentage = null)
    {
        // With neither percentage given, the row is returned untouched and no setter runs.
        if (!raisePercentage.HasValue && !discountPercentage.HasValue)
        {
            return coveragePlanService;
        }

        // If both percentages are given, only the raise applies, as GetUpdatedServicePrice checks
        // it first.
        var newServicePrice = GetUpdatedServicePrice(coveragePlanService.ServicePrice, raisePercentage, discountPercentage);

        // Deposit is not recalculated here, unlike in the overload that also takes a deposit. The
        // stored price already includes the list's percentage, so it is not applied again.
        var (patientPrice, insuranceCoveragePrice, finalPrice) = CalculateNewServicePrices(
            newServicePrice,
            0,
            coveragePlanService.MainPriceList.CoveragePercentage,
            coveragePlanService.MainPriceList.IsIncrease,
            0);

        // MainPriceList must be non-null here; both callers filter for it in their queries.
        coveragePlanService.SetServicePrice(finalPrice);
        coveragePlanService.SetInsuranceCoveragePrice(insuranceCoveragePrice);
        coveragePlanService.SetPatientPrice(patientPrice);

        return coveragePlanService;
    }

    private (decimal PatientPrice, decimal InsuranceCoveragePrice, decimal FinalServicePrice) CalculateNewServicePrices(
        decimal newServicePrice,
        decimal discountPercentage,
        decimal coveragePercentage,
        bool isIncrease,
        decimal fixedPrice)
    {
        // A positive fixedPrice replaces the computed price outright. Otherwise the percentage
        // raises or lowers it: with 10, 100 gives 110 when isIncrease is true and 90 when false.
        // With the 0 passed by UpdateServicePrices, the price is unchanged.
        var finalServicePrice = fixedPrice > 0 ? fixedPrice : (isIncrease ? newServicePrice * (1 + discountPercentage / 100) : newServicePrice * (1 - discountPercentage / 100));
        // The patient and insurance shares add up to the final price: coverage 80 on 110 gives 22
        // and 88.
        var patientPrice = finalServicePrice * ((100 - coveragePercentage) / 100);
        var insuranceCoveragePrice = finalServicePrice * (coveragePercentage / 100);

        return (patientPrice, insuranceCoveragePrice, finalServicePrice);
    }

    private (decimal PatientPrice, decimal InsuranceCoveragePrice, decimal FinalServicePrice, decimal FinalDeposit) CalculateNewServicePrices(
        decimal newServicePrice,
        decimal newDeposit,
        decimal discountPercentage,
        decimal coveragePercentage,
        bool isIncrease,
        decimal fixedPrice)
    {
        var finalServicePrice = fixedPrice > 0 ? fixedPrice : (isIncrease ? newServicePrice * (1 + discountPercentage / 100) : newServicePrice * (1 - discountPercentage / 100));
        // With a fixed price the deposit is kept as given; otherwise it is scaled by the same
        // factor as the price, so 20 with an increase of 10 becomes 22.
        var finalDeposit = fixedPrice > 0 ? newDeposit : (isIncrease ? newDeposit * (1 + discountPercentage / 100) : newDeposit * (1 - discountPercentage / 100));
        var patientPrice = finalServicePrice * ((100 - coveragePercentage) / 100);
        var insuranceCoveragePrice = finalServicePrice * (coveragePercentage / 100);

        return (patientPrice, insuranceCoveragePrice, finalServicePrice, finalDeposit);
    }

    private decimal GetUpdatedServicePrice(decimal servicePrice,
                                            decimal? raisePercentage,
                                            decimal? discountPercentage)
    {
        // Raise takes precedence, so with both given the discount is ignored. A raise of 10 turns
        // 100 into 110; a discount of 10 turns it into 90.
        if (raisePercentage.HasValue)
        {
            return servicePrice * (1 + raisePercentage.Value / 100);
        }
        if (discountPercentage.HasValue)
        {
            return servicePrice * (1 - discountPercentage.Value / 100);
        }
        return servicePrice;
    }

    public (decimal PatientPrice, decimal InsuranceCoveragePrice, decimal FinalServicePrice, decimal FinalDeposit, decimal PatientPercentage) CalculateServicePrices(
        decimal originalServicePrice,
        decimal originalDeposit,
        decimal discountPercentage,
        decimal coveragePercentage,
        bool isIncrease,
        decimal fixedPrice)
    {
        var finalServicePrice = fixedPrice > 0 ? fixedPrice : (isIncrease ? originalServicePrice * (1 + discountPercentage / 100) : originalServicePrice * (1 - discountPercentage / 100));
        var finalDeposit = fixedPrice > 0 ? originalDeposit : (isIncrease ? originalDeposit * (1 + discountPercentage / 100) : originalDeposit * (1 - discountPercentage / 100));
        // Same arithmetic as the six-argument CalculateNewServicePrices, plus the patient
        // percentage as the remainder of coverage: coverage 80 gives 20, so the two percentages
        // sum to 100.
        var patientPercentage = 100 - coveragePercentage;
        var patientPrice = finalServicePrice * (patientPercentage / 100);
        var insuranceCoveragePrice = finalServicePrice * (coveragePercentage / 100);

        return (patientPrice, insuranceCoveragePrice, finalServicePrice, finalDeposit, patientPercentage);
    }

    private CreateCoveragePlanServiceArgs AddPriceData(CreateCoveragePlanServiceArgs arg)
    {
        // The list's percentage is applied to the base price and deposit, and the arg is changed
        // in place and returned. InsuranceCoveragePercentage on the arg is left as given; only
        // PatientPercentage is set.
        var (patientPrice, insuranceCoveragePrice, finalPrice, finalDeposit, patientPercentage) = CalculateServicePrices(arg.ServicePrice, arg.Deposit, arg.MainPriceList.Percentage, arg.MainPriceList.CoveragePercentage, arg.MainPriceList.IsIncrease, 0);

        arg.ServicePrice = finalPrice;
        arg.InsuranceCoveragePrice = insuranceCoveragePrice;
        arg.PatientPercentage = patientPercentage;
        arg.PatientPrice = patientPrice;
        arg.Deposit = finalDeposit;

        return arg;
    }

    private bool NotMainPriceListService(CoveragePlanMainPriceListValueObject mainPriceList)
    {
        // A row with no main price list counts as priced by hand, which lets UpdateAsync apply the
        // args price under a plan lock alone.
        return mainPriceList == null;
    }

    private bool ServiceAlreadyExistsInTheSameCoveragePlan(IQueryable<CoveragePlanServiceEntity> query, Guid coveragPlanId, Guid serviceId)
    {
        // Runs a separate database query on each call.
        return query.Any(x => x.CoveragePlan.Id == coveragPlanId && x.Service.Id == serviceId);
    }

    private List<CoveragePlanServiceActionDoneEto> GetCoveragePlanServiceUpdatedLocalEvents(Guid coveragePlanId, CoveragePlanServiceEntity coveragePlanService, UpdateCoveragePlanServiceArgs args)
    {
        // Maps each tracked property name to the log action recorded when it changes. Names are
        // looked up by reflection on both the entity and the args, so a rename on either type
        // drops that field from the log without error.
        var properties = new Dictionary<string, CoveragePlanLogActionEnum>
        {
            { nameof(coveragePlanService.ServicePrice), CoveragePlanLogActionEnum.EditedServicePriceCoverageRate },
            { nameof(coveragePlanService.InsuranceCoveragePrice), CoveragePlanLogActionEnum.EditedInsuranceCoveragePrice },
            { nameof(coveragePlanService.PatientPrice), CoveragePlanLogActionEnum.EditedPatientPrice },
            { nameof(coveragePlanService.InsuranceCoveragePercentage), CoveragePlanLogActionEnum.EditedInsuranceCoveragePercentage },
            { nameof(coveragePlanService.PatientPercentage), CoveragePlanLogActionEnum.EditedPatientPercentage },
            { nameof(coveragePlanService.Taxable), CoveragePlanLogActionEnum.EditedRechargedUnderTaxRegime },
            { nameof(coveragePlanService.Discountable), CoveragePlanLogActionEnum.EditedDiscountable },
            { nameof(coveragePlanService.PreAuthorization), CoveragePlanLogActionEnum.EditedPreAuthorization },
            { nameof(coveragePlanService.Refundable), CoveragePlanLogActionEnum.EditedPatientRefundOnCancellation },
            { nameof(coveragePlanService.RefundablePercentage), CoveragePlanLogActionEnum.EditedRefundPercentage },
            { nameof(coveragePlanService.Deposit), CoveragePlanLogActionEnum.EditedDepositRequired },
            { nameof(coveragePlanService.LockSynchronization), CoveragePlanLogActionEnum.EditedLocked },
            { nameof(coveragePlanService.ProviderServiceCode), CoveragePlanLogActionEnum.EditedProviderServiceCode }
        };

        var serviceFieldEtos = new List<CoveragePlanServiceActionDoneEto>();

        foreach (var propertyName in properties.Keys)
        {
            var oldValueProperty = coveragePlanService.GetType().GetProperty(propertyName);

            var updatedValueProperty = args.GetType().GetProperty(propertyName);

            // A property missing on either type is skipped rather than logged.
            if (oldValueProperty == null || updatedValueProperty == null) 
            {
                continue; 
            }

            var oldValue = oldValueProperty.GetValue(coveragePlanService);

            var updatedValue = updatedValueProperty.GetValue(args);

            // Values are compared as strings. Decimals are fixed to five places, so 10.0 and 10
            // compare equal; null and an empty string also compare equal.
            var oldValueStr = FormatValue(oldValue);
            var updatedValueStr = FormatValue(updatedValue);

            if (oldValueStr != updatedValueStr)
            {
                var action = properties[propertyName];

                // The service codes and ProviderServiceCode come from the entity before the
                // update, so the event shows the old provider code even when that field is the one
                // changing.
                serviceFieldEtos.Add(new CoveragePlanServiceActionDoneEto
                {
                    TenantId = CurrentTenant.Id,
                    LogType = LogTypeEnum.ErpLog,
                    CreatorId = CurrentUser.Id ?? Guid.Empty,
                    CreatorName = CurrentUser?.UserName ?? string.Empty,
                    CreationTime = DateTime.UtcNow,
                    CoveragePlanId = coveragePlanId,
                    ChangedValue = propertyName,
                    OldValue = oldValueStr,
                    UpdatedValue = updatedValueStr,
                    ServiceId = coveragePlanService.Service.Id,
                    ServiceCode = coveragePlanService.Service.Code,
                    ServiceName = coveragePlanService.Service.Name,
                    ServiceHISCode = coveragePlanService.Service.HISCode,
                    ProviderServiceCode = coveragePlanService.ProviderServiceCode,
                    Action = action,
                    ActionDescription = Localizer[$"{nameof(CoveragePlanLogActionEnum)}:{(byte)action}"],
                    CurrentUser = CurrentUser.ToCustomCurrentUser(),
                });
            }
        }

        return serviceFieldEtos;
    }

    private string FormatValue(object value)
    {
        if (value is decimal decimalValue)
        {
            // F5 rounds to five decimal places in the current culture, so 1.000001 and 1 both
            // format as 1.00000 and count as unchanged.
            return decimalValue.ToString("F5");
        }
        return value?.ToString() ?? string.Empty;
    }

    private async Task CoveragePlanServiceUpdatedLocalEventAsync(List<CoveragePlanServiceActionDoneEto> logs)
    {
        // One event per changed field, published one after another.
        foreach (var log in logs)
        {
            await LocalEventBus.PublishAsync(log);
        }
    }

    private async Task CoveragePlanServiceActionDoneLocalEventAsync(Guid coveragePlanId, CoveragePlanLogActionEnum action, CoveragePlanServiceEntity coveragePlanService = null)
    {
        // Service fields stay null when no entity is given, as in the bulk actions. The
        // description is localized from a key built from the enum's byte value, such as
        // CoveragePlanLogActionEnum:3 for value 3.
        await LocalEventBus.PublishAsync(new CoveragePlanServiceActionDoneEto
        {
            TenantId = CurrentTenant.Id,
            CoveragePlanId = coveragePlanId,
            Action = action,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? string.Empty,
            CreationTime = DateTime.UtcNow,
            ServiceId = coveragePlanService?.Service.Id,
            ServiceCode = coveragePlanService?.Service.Code,
            ServiceName = coveragePlanService?.Service.Name,
            ServiceHISCode = coveragePlanService?.Service.HISCode,
            ProviderServiceCode = coveragePlanService?.ProviderServiceCode,
            ActionDescription = Localizer[$"{nameof(CoveragePlanLogActionEnum)}:{(byte)action}"],
            LogType = LogTypeEnum.ErpLog,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
    }

    public static CoveragePlanLogActionEnum ToCoveragePlanLogActionEnum(CoveragePlanServiceAction action)
    {
        // Only these three actions map; any other value throws ArgumentOutOfRangeException.
        return action switch
        {
            CoveragePlanServiceAction.AddPriceList => CoveragePlanLogActionEnum.OverallServicesChanges,
            CoveragePlanServiceAction.DeletePriceList => CoveragePlanLogActionEnum.PriceListRemovedFromCoveragePlan,
            CoveragePlanServiceAction.UpdatePriceList => CoveragePlanLogActionEnum.PriceListUpdatedInCoveragePlan,
            _ => throw new ArgumentOutOfRangeException("action", $"Not expected action value: {action}")
        };
    }
}
