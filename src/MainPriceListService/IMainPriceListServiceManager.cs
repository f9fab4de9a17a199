using FluentResults;
using Melteria.Masterdata.Args.MainPriceListService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.MainPriceListService;

/// <summary>
/// Domain service contract for the services priced within a main price list. Price changes apply by
/// percentage to every service of one list, and the bulk create and update calls take whole lists.
/// Results report success or failure, and the non-generic Result carries no data.
/// </summary>
public interface IMainPriceListServiceManager : IDomainService
{
    /// <summary>
    /// Get a main price list service
    /// </summary>
    /// <returns></returns>
    Task<Result<MainPriceListServiceEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable main price list services object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<MainPriceListServiceEntity>>> GetQueryableByMainPriceListIdAsync(
        MainPriceListServiceCreateFilteredQueryArgs args);
    /// <summary>
    /// Create a new main price list service
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<MainPriceListServiceEntity>> CreateAsync(MainPriceListServiceEntity entity);
    /// <summary>
    /// Create many main price list service
    /// </summary>
    /// <param name="entities"></param>
    /// <returns></returns>
    Task<Result<List<MainPriceListServiceEntity>>> CreateManyAsync(List<MainPriceListServiceEntity> entities);
    /// <summary>
    /// Update main price list service
    /// </summary>
    /// <param name="id"></param>
    /// <param name="newPrice"></param>
    /// <param name="newDeposit"></param>
    /// <param name="newReferencePrice"></param>
    /// <returns></returns>
    Task<Result<MainPriceListServiceEntity>> UpdateAsync(Guid id,  decimal newPrice, decimal newDeposit, decimal newReferencePrice);
    /// <summary>
    /// Update many main price list services
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result> UpdateMainPriceListsServiceAsync(UpdateServiceValueObjectArgs args);
    /// <summary>
    /// Raise main price list services price
    /// </summary>
    /// <param name="mainPriceListId"></param>
    /// <param name="raisePercentage"></param>
    /// <returns></returns>
    Task<Result> RaiseMainPriceListServicesPriceAsync(Guid mainPriceListId, decimal raisePercentage);
    /// <summary>
    /// Discount main price list services price
    /// </summary>
    /// <param name="mainPriceListId"></param>
    /// <param name="discountPercentage"></param>
    /// <returns></returns>
    Task<Result> DiscountMainPriceListServicesPriceAsync(Guid mainPriceListId, decimal discountPercentage);
    /// <summary>
    /// Delete main price list service by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
    /// <summary>
    /// Delete all main price list service for a specific service
    /// </summary>
    /// <param name="serviceId"></param>
    /// <returns></returns>
    Task<Result> DeleteMainPriceListsServiceAsync(Guid serviceId);

    /// <summary>
    /// Get IQueryable of list of main price lists service entity
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<MainPriceListServiceEntity>>> GetQueryableAsync();
    /// <summary>
    /// Update many main price list services
    /// </summary>
    /// <param name="mainPriceListId"></param>
    /// <param name="entities"></param>
    /// <returns></returns>
    Task<Result> UpdateManyMainPriceServicesAsync(Guid mainPriceListId, List<MainPriceListServiceEntity> entities);

}
