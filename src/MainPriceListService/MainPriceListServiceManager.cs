/*
 * Manages the rows that link services to main price lists: it reads them, adds them, edits them,
 * replaces them in bulk, applies percentage raises and discounts, and deletes them. Each write
 * goes to the repository first. Events are published on the local event bus afterwards. Every
 * write except UpdateMainPriceListsServiceAsync publishes an audit event built by the shared
 * private MainPriceListServiceActionDoneLocalEventAsync. Most writes also publish an event
 * specific to the change. Expected failures come back as FluentResults failures with localized
 * messages. Some repository calls can still throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using FluentResults;
using Melteria.Masterdata.Args.MainPriceListService;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.LocalEventArgs.MainPriceListService;
using Melteria.Masterdata.Localization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.MainPriceListService
{
    /// <summary>
    /// Works only through the injected repository, event bus, current user and localizer; the
    /// tenant and logger come from the DomainService base class.
    /// </summary>
    public class MainPriceListServiceManager : DomainService, IMainPriceListServiceManager
    {
        private readonly IMainPriceListServiceRepository MainPriceListServiceRepository;
        private readonly ILocalEventBus LocalEventBus;
        private readonly ICurrentUser CurrentUser;
        private IStringLocalizer<MasterdataResource> Localizer;

        public MainPriceListServiceManager(
            IMainPriceListServiceRepository mainPriceListServiceRepository,
            ILocalEventBus localEventBus,
            ICurrentUser currentUser,
            IStringLocalizer<MasterdataResource> localizer)
        {
            MainPriceListServiceRepository = mainPriceListServiceRepository;
            LocalEventBus = localEventBus;
            CurrentUser = currentUser;
            Localizer = localizer;
        }

        #region Query Operations
        /// <summary>
        /// ABP's repository GetAsync throws EntityNotFoundException for an unknown id, so a missing
        /// row surfaces as an exception rather than a failed Result.
        /// </summary>
        public async Task<Result<MainPriceListServiceEntity>> GetAsync(Guid id)
        {
            var result = await MainPriceListServiceRepository.GetAsync(id);
            return Result.Ok(result);
        }

        /// <summary>
        /// The returned query is deferred: nothing runs against the database until the caller
        /// enumerates it, and callers may compose further filters onto it.
        /// </summary>
        public async Task<Result<IQueryable<MainPriceListServiceEntity>>> GetQueryableByMainPriceListIdAsync(
            MainPriceListServiceCreateFilteredQueryArgs args)
        {
            var query = await MainPriceListServiceRepository.GetQueryableAsync();

            var result = query.Where(x => x.MainPriceList.Id == args.MainPriceListId);
            return Result.Ok(result);
        }
        #endregion
        #region Add Operations
        public async Task<Result<MainPriceListServiceEntity>> CreateAsync(MainPriceListServiceEntity entity)
        {
            // A main price list may hold a given service only once; a second row for the same list
            // and service pair is rejected with error 410 before anything is written.
            if (await IsMainPriceListServiceExists(entity.MainPriceList.Id, entity.Service.Id))
                return Result.Fail<MainPriceListServiceEntity>(Localizer["ErrorCode:Masterdata:410",
                    "Main Price List", $"service '{entity.Service.Name}'"]);

            // The audit event and then the added event are published only after the insert call
            // has returned, so a failed insert publishes nothing.
            await MainPriceListServiceRepository.InsertAsync(entity);

            await MainPriceListServiceActionDoneLocalEventAsync(entity.MainPriceList.Id,
                MainPriceListLogActionEnum.ServiceAdded, entity);
            await MainPriceListServiceAddedLocalEventAsync(entity);

            return Result.Ok(entity);
        }

        public async Task<Result<List<MainPriceListServiceEntity>>> CreateManyAsync(
            List<MainPriceListServiceEntity> entities)
        {
            // A null or empty input fails with error 428 instead of doing an empty bulk insert.
            if (entities == null || !entities.Any())
                return Result.Fail<List<MainPriceListServiceEntity>>(Localizer["ErrorCode:Masterdata:428",
                    "Main Price List Services"]);

            var validEntities = new List<MainPriceListServiceEntity>();
            foreach (var entity in entities)
            {
                // Each entity is checked only against rows already stored, not against the other
                // entities in the same input. Two inputs with the same list and service pair
                // therefore both pass this check.
                if (!await IsMainPriceListServiceExists(entity.MainPriceList.Id, entity.Service.Id))
                {
                    validEntities.Add(entity);
                }
            }

            // Existing pairs are skipped silently. For example, 3 inputs with 1 pair already
            // stored inserts and returns 2 entities. Error 429 comes only when every input was
            // skipped.
            if (!validEntities.Any())
            {
                return Result.Fail<List<MainPriceListServiceEntity>>(Localizer[
                    "ErrorCode:Masterdata:429", "Main Price List Services"]);
            }

            await MainPriceListServiceRepository.InsertManyAsync(validEntities);

            // Events are published one pair per entity, after the single bulk insert has
            // succeeded.
            foreach (var entity in validEntities)
            {
                await MainPriceListServiceActionDoneLocalEventAsync(entity.MainPriceList.Id,
                    MainPriceListLogActionEnum.ServiceAdded, entity);
                await MainPriceListServiceAddedLocalEventAsync(entity);
            }

            return Result.Ok(validEntities);
        }
        #endregion

        #region Update Operations
        /// <summary>
        /// Old values for the audit entries are read from the entity when each entry is built. Every
        /// entry must therefore be published before any setter runs, or its old values would
        /// already be the new ones.
        /// </summary>
        public async Task<Result<MainPriceListServiceEntity>> UpdateAsync(Guid id, decimal newPrice, decimal newDeposit, decimal newReferencePrice)
        {
            // The deposit may equal but not exceed the new price. With price 100, a deposit of 100
            // passes and 101 fails. Nothing is loaded or written when this check fails.
            if (newDeposit > newPrice)
            {
                return Result.Fail<MainPriceListServiceEntity>(Localizer["ErrorCode:Masterdata:427"]);
            }

            var entity = await MainPriceListServiceRepository.GetAsync(id);
            // Each of the three fields is compared on its own, so one call writes between zero and
            // three audit entries, one per field that actually changed.
            if (entity.ServicePrice != newPrice)
            {
                await MainPriceListServiceActionDoneLocalEventAsync(
                           entity.MainPriceList.Id,
                           MainPriceListLogActionEnum.PriceChanged,
                           mainPriceListService: entity,
                           serviceUpdatedPrice: newPrice);
            }

            if (entity.Deposit != newDeposit)
            {
                await MainPriceListServiceActionDoneLocalEventAsync(
                           entity.MainPriceList.Id,
                           MainPriceListLogActionEnum.DepositChanged,
                           mainPriceListService: entity,
                           newDeposit: newDeposit);
            }

            if (entity.ServiceReferencePrice != newReferencePrice)
            {
                await MainPriceListServiceActionDoneLocalEventAsync(
                        entity.MainPriceList.Id,
                        MainPriceListLogActionEnum.ReferencePriceChanged,
                        mainPriceListService: entity,
                        newReferencePrice: newReferencePrice);
            }

            // Setters run only after all audit entries are out; the entity is then saved with the
            // three new values.
            entity.UpdatePrice(newPrice);
            entity.SetDeposit(newDeposit);
            entity.SetReferencePrice(newReferencePrice);

            await MainPriceListServiceRepository.UpdateAsync(entity);

            // Published after the save and built from the updated entity, so it carries the new
            // price, deposit and reference price. It is published even when no field changed.
            await PublishMainPriceListServicePriceUpdatedEventAsync(entity);

            return Result.Ok(entity);
        }

        /// <summary>
        /// Passes the args straight to the repository. Any exception becomes a failed Result
        /// carrying the exception message. No events are published here.
        /// </summary>
        public async Task<Result> UpdateMainPriceListsServiceAsync(UpdateServiceValueObjectArgs args)
        {
            try
            {
                await MainPriceListServiceRepository.UpdateMainPriceListsServiceAsync(args);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result> UpdateManyMainPriceServicesAsync(Guid mainPriceListId, List<MainPriceListServiceEntity> entities)
        {
            // An empty list is treated as success and leaves the stored rows untouched.
            if (!entities.Any())
            {
                return Result.Ok();
            }

            try
            {
                // Replaces the list's whole content: every stored row for the list is loaded and
                // bulk-deleted, then the given entities are bulk-inserted. The replacement does
                // not merge by service.
                var existingEntities = (await MainPriceListServiceRepository
                    .GetQueryableAsync()).Where(x => x.MainPriceList.Id == mainPriceListId).ToList();

                await MainPriceListServiceRepository.BulkDeleteAsync(existingEntities);

                await MainPriceListServiceRepository.BulkInsertAsync(entities);

                // A single audit entry covers the whole upload, with no entity passed, so its
                // service and price fields stay null.
                await MainPriceListServiceActionDoneLocalEventAsync(mainPriceListId, MainPriceListLogActionEnum.ServicesUploaded);

                await PublishMainPriceListServicePriceUploadedEventAsync(mainPriceListId);

                return Result.Ok();
            }
            catch (Exception ex)
            {
                // Any exception from the load, delete, insert or publishing is turned into a
                // failed Result with the exception message.
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result> RaiseMainPriceListServicesPriceAsync(Guid mainPriceListId, decimal raisePercentage)
        {
            // Rows are read with AsNoTracking, so the price changes below are not saved by change
            // tracking. They reach the database only through the BulkInsertOrUpdateAsync call.
            var entities = (await MainPriceListServiceRepository.GetQueryableAsync()).Where(x => x.MainPriceList.Id == mainPriceListId).AsNoTracking().ToList();

            // A list with no services fails with error 422, parameterised with the operation name.
            if (entities == null || !entities.Any())
                return Result.Fail(Localizer["ErrorCode:Masterdata:422", "Raise"]);

            foreach (var entity in entities)
            {
                // The raise is a percentage of the current price with no rounding here. For
                // example, price 200 with raise 15 gives 200 + (200 × 15) / 100 = 230.
                var servicePriceAfterRaisePercentage = entity.ServicePrice + (entity.ServicePrice * raisePercentage) / 100;
                entity.UpdatePrice(servicePriceAfterRaisePercentage);
            }

            await MainPriceListServiceRepository.BulkInsertOrUpdateAsync(entities);
            // One audit entry for the whole list records the percentage, not each service's old
            // and new price.
            await MainPriceListServiceActionDoneLocalEventAsync(mainPriceListId, MainPriceListLogActionEnum.RaiseApplied, raisePercentage: raisePercentage);
            await MainPriceListRaiseAppliedLocalEventAsync(mainPriceListId, raisePercentage);
            return Result.Ok();
        }

        public async Task<Result> DiscountMainPriceListServicesPriceAsync(Guid mainPriceListId, decimal discountPercentage)
        {
            var entities = (await MainPriceListServiceRepository.GetQueryableAsync()).Where(x => x.MainPriceList.Id == mainPriceListId).AsNoTracking().ToList();

            if (entities == null || !entities.Any())
                return Result.Fail(Localizer["ErrorCode:Masterdata:422", "Discount"]);

            foreach (var entity in entities)
            {
                // Mirror of the raise. For example, price 200 with discount 10 gives 200 − (200 ×
                // 10) / 100 = 180.
                var servicePriceAfterRaisePercentage = entity.ServicePrice - (entity.ServicePrice * discountPercentage) / 100;
                entity.UpdatePrice(servicePriceAfterRaisePercentage);
            }

            await MainPriceListServiceRepository.BulkInsertOrUpdateAsync(entities);
            // Like the raise, one audit entry for the list carries only the discount percentage.
            await MainPriceListServiceActionDoneLocalEventAsync(mainPriceListId, MainPriceListLogActionEnum.DiscountApplied, discountPersentage: discountPercentage);
            await MainPriceListDiscountAppliedLocalEventAsync(mainPriceListId, discountPercentage);
            return Result.Ok();
        }
        #endregion
        #region Delete Operations
        public async Task<Result> DeleteAsync(Guid id)
        {
            // FirstOrDefaultAsync is used so that an unknown id returns error 411 instead of
            // throwing. The loaded entity is kept to build the events after the row is gone.
            var entity = await MainPriceListServiceRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (entity == null)
                return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Main Price List Service", id]);

            await MainPriceListServiceRepository.DeleteAsync(id);

            // The audit entry is built from the in-memory entity, so it records the service data
            // and prices the row had before deletion.
            await MainPriceListServiceActionDoneLocalEventAsync(entity.MainPriceList.Id,
                MainPriceListLogActionEnum.ServiceRemoved, entity);

            await MainPriceListServiceRemovedLocalEventAsync(entity.Service.Id, entity.MainPriceList.Id);

            return Result.Ok();
        }

        public async Task<Result> DeleteMainPriceListsServiceAsync(Guid serviceId)
        {
            // This query is deferred and is executed separately by Any, ToList and Select below,
            // once per call.
            var entities = (await MainPriceListServiceRepository.GetQueryableAsync()).AsNoTracking().Where(x => x.Service.Id == serviceId);

            if (entities.Any())
            {
                // Each list's row is read before the delete, so its removal audit carries the
                // row's service data and prices.
                var rows = entities.ToList();

                // Holds one list id per stored row for the service; each id drives one pair of
                // events after the delete.
                var mainPriceListIds = entities.Select(x => x.MainPriceList.Id).ToList();

                // The repository removes every row for this service across all main price lists in
                // one call; the per-list events follow only after it returns.
                await MainPriceListServiceRepository.DeleteMainPriceListsServiceAsync(serviceId);

                foreach (var mainPriceListId in mainPriceListIds)
                {
                    // The row for this list is taken from the copy read before the delete, since
                    // the database no longer holds it.
                    await MainPriceListServiceActionDoneLocalEventAsync(mainPriceListId,
                        MainPriceListLogActionEnum.ServiceRemoved, rows.First(x => x.MainPriceList.Id == mainPriceListId));

                    await MainPriceListServiceRemovedLocalEventAsync(serviceId, mainPriceListId);
                }
            }

            return Result.Ok();
        }
        #endregion
        public async Task<Result<IQueryable<MainPriceListServiceEntity>>> GetQueryableAsync()
        {
            var query = await MainPriceListServiceRepository.GetQueryableAsync();
            return Result.Ok(query);
        }
        #region Private Method
        /// <summary>
        /// Existence is keyed on the pair of main price list id and service id, which is the
        /// uniqueness rule used by both create paths.
        /// </summary>
        private async Task<bool> IsMainPriceListServiceExists(Guid mainPriceListId, Guid serviceId)
        {
            return await MainPriceListServiceRepository.AnyAsync(x =>
                        x.MainPriceList.Id == mainPriceListId &&
                        x.Service.Id == serviceId);
        }

        private async Task MainPriceListServiceAddedLocalEventAsync(MainPriceListServiceEntity entity)
        {
            // Snapshots the service's codes, name, group, flags and prices at add time, so
            // handlers need not load the service themselves.
            var eto = new MainPriceListServiceAddedLocalEto
            {
                TenantId = CurrentTenant.Id,
                MainPriceListId = entity.MainPriceList.Id,
                ServiceId = entity.Service.Id,
                ServiceCode = entity.Service.Code,
                ServiceHISCode = entity.Service.HISCode,
                ServiceName = entity.Service.Name,
                ServicePrice = entity.ServicePrice,
                ServiceReferencePrice = entity.ServiceReferencePrice,
                ServiceType = entity.Service.ServiceType,
                ServiceGroupId = entity.Service.ServiceGroupId,
                ServiceGroupName = entity.Service.ServiceGroupName,
                Taxable = entity.Service.Taxable,
                Discountable = entity.Service.Discountable,
                PreAuthorization = entity.Service.PreAuthorization,
                Refundable = entity.Service.Refundable,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            };
            await LocalEventBus.PublishAsync(eto);
            Logger.LogInformation("Main Price List Service Added Local Event In Masterdata Module Published");
        }

        /// <summary>
        /// Carries only the ids, because both delete paths call this after the row has already been
        /// removed.
        /// </summary>
        private async Task MainPriceListServiceRemovedLocalEventAsync(Guid serviceId, Guid mainPriceListId)
        {
            var eto = new MainPriceListServiceRemovedLocalEto
            {
                TenantId = CurrentTenant.Id,
                MainPriceListId = mainPriceListId,
                ServiceId = serviceId,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            };
            await LocalEventBus.PublishAsync(eto);
            Logger.LogInformation("Main Price List Service Removed Local Event In Masterdata Module Published");
        }

        private async Task PublishMainPriceListServicePriceUpdatedEventAsync(MainPriceListServiceEntity entity)
        {
            // TenantId comes from the entity, falling back to Guid.Empty when it has none, while
            // the other events take CurrentTenant.Id.
            await LocalEventBus.PublishAsync(new MainPriceListServiceUpdatedLocalEto
            {
                TenantId = entity.TenantId ?? Guid.Empty,
                MainPriceListId = entity.MainPriceList.Id,
                ServiceId = entity.Service.Id,
                ServicePrice = entity.ServicePrice,
                Deposit = entity.Deposit,
                ReferencePrice = entity.ServiceReferencePrice,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });

            Logger.LogInformation("Main Price List Active Status Changed In Masterdata Module Published");
        }

        private async Task PublishMainPriceListServicePriceUploadedEventAsync(Guid mainPriceListId)
        {
            // Carries only the list id; handlers get no per-service data for an upload.
            await LocalEventBus.PublishAsync(new MainPriceListServicesUploadedLocalEto
            {
                TenantId = CurrentTenant.Id,
                MainPriceListId = mainPriceListId,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });

            Logger.LogInformation("Main Price List Services Uploaded In Masterdata Module Published");
        }

        private async Task MainPriceListRaiseAppliedLocalEventAsync(Guid mainPriceListId, decimal raisePercentage)
        {
            await LocalEventBus.PublishAsync(new MainPriceListRaiseAppliedLocalEto
            {
                TenantId = CurrentTenant.Id,
                MainPriceListId = mainPriceListId,
                RaisePercentage = raisePercentage,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });

            Logger.LogInformation("Main Price List Applied Price Raise Local Event In Masterdata Module Published");
        }

        private async Task MainPriceListDiscountAppliedLocalEventAsync(Guid mainPriceListId, decimal discountPercentage)
        {
            await LocalEventBus.PublishAsync(new MainPriceListDiscountAppliedLocalEto
            {
                TenantId = CurrentTenant.Id,
                MainPriceListId = mainPriceListId,
                DiscountPercentage = discountPercentage,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });

            Logger.LogInformation("Main Price List Applied Price Discount Local Event In Masterdata Module Published");
        }

        /// <summary>
        /// Shared audit builder used by every write except UpdateMainPriceListsServiceAsync. Old
        /// price, deposit and reference price are read from the passed entity at call time, and
        /// updated values come from the optional arguments. Values not passed stay null.
        /// </summary>
        private async Task MainPriceListServiceActionDoneLocalEventAsync(Guid mainPriceListId, MainPriceListLogActionEnum action, MainPriceListServiceEntity? mainPriceListService = null, decimal? serviceUpdatedPrice = null, decimal? raisePercentage = null, decimal? discountPersentage = null, decimal? newDeposit = null, decimal? newReferencePrice = null)
        {
            // CreatorId and CreatorName fall back to Guid.Empty and an empty string when no user
            // is signed in. The action description is looked up by the enum's integer value as a
            // localization key.
            var eto = new MainPriceListServiceActionDoneEto
            {
                TenantId = CurrentTenant.Id,
                MainPriceListId = mainPriceListId,
                Action = action,
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName ?? string.Empty,
                CreationTime = DateTime.UtcNow,
                ServiceId = mainPriceListService?.Service.Id,
                ServiceCode = mainPriceListService?.Service.Code,
                ServiceName = mainPriceListService?.Service.Name,
                ServiceHISCode = mainPriceListService?.Service.HISCode,
                RaisePercentage = raisePercentage,
                DiscountPersentage = discountPersentage,
                ServiceOldPrice = mainPriceListService?.ServicePrice,
                ServiceUpdatedPrice = serviceUpdatedPrice,
                ServiceOldDeposit = mainPriceListService?.Deposit,
                ServiceUpdatedDeposit = newDeposit,
                ServiceOldReferencePrice = mainPriceListService?.ServiceReferencePrice,
                ServiceUpdatedReferencePrice = newReferencePrice,
                ActionDescription = Localizer[$"MainPriceListLogActionEnum:{(int)action}"],
                LogType = LogTypeEnum.UserLog,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            };

            await LocalEventBus.PublishAsync(eto);
        }
        #endregion
    }
}
