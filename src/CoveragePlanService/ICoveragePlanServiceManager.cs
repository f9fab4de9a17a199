/*
 * Declares the domain operations for coverage plan services. Beyond single get, create, update and
 * delete, it offers batch and bulk writes keyed by coverage plan ids. It also covers percentage
 * raises and discounts across a price list, per-service price and deposit updates, and refreshes
 * of price list and value object data. CalculateServicePrices is the only synchronous member: it
 * returns five decimals derived from an original price, deposit, discount percentage and coverage
 * percentage.
 */
using Melteria.Masterdata.Args.CoveragePlanService;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.CoveragePlanService;
public interface ICoveragePlanServiceManager : IDomainService, ITransientDependency
{
    Task<Result<CoveragePlanServiceEntity>> GetAsync(Guid id);
    /// <summary>
    /// Requires a coverage plan id and a list of service ids; serviceName is optional and defaults
    /// to null.
    /// </summary>
    Task<Result<IQueryable<CoveragePlanServiceEntity>>> CreateFilteredQuery(Guid coveragePlanId, List<Guid> serviceIds, string? serviceName = null);

    /// <summary>
    /// Get List of coverage plan Ids of a given service Id
    /// </summary>
    /// <param name="serviceId"></param>
    /// <returns></returns>
    Task<Result<List<Guid>>> GetCoveragePlanIdsByServiceIdAsync(Guid serviceId);
    Task<Result<IQueryable<CoveragePlanServiceEntity>>> GetQueryableAsync();
    Task<Result<CoveragePlanServiceEntity>> CreateAsync(CoveragePlanServiceEntity entity);
    /// <summary>
    /// Takes the owning coverage plan id alongside the entities to insert.
    /// </summary>
    Task<Result> CreateManyAsync(List<CoveragePlanServiceEntity> entities, Guid coveragePlanId);
    /// <summary>
    /// The CoveragePlanServiceAction value selects what is done with the given entities for that
    /// plan.
    /// </summary>
    Task<Result> UpdateManyCoveragePlanServicesAsync(
        Guid coveragePlanId,
        List<CoveragePlanServiceEntity> entities,
       CoveragePlanServiceAction action);

    Task<Result<CoveragePlanServiceEntity>> UpdateAsync(CoveragePlanServiceEntity entity, UpdateCoveragePlanServiceArgs args);

    /// <summary>
    /// Update CoveragePlanService price list name
    /// </summary>
    /// <returns></returns>
    Task<Result> UpdateCoveragePlanPriceListAsync(
      Guid priceListId,
      string priceListCode,
      string priceListName);
    Task<Result> DeleteAsync(Guid id);
    /// <summary>
    /// Scoped to one coverage plan, unlike DeleteCoveragePlanServicesAsync, which takes a list of
    /// plan ids.
    /// </summary>
    Task<Result> DeleteManyAsync(Guid coveragePlanId, List<Guid> ids);
    Task<Result> DeleteCoveragePlanServicesAsync(List<Guid> coveragePlanIds);
    /// <summary>
    /// BULK insert or update
    /// </summary>
    /// <param name="entities"></param>
    /// <param name="coveragePlanIds"></param>
    /// <returns></returns>
    Task<Result> BulkInsertOrUpdateAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds);
    /// <summary>
    /// BULK insert 
    /// </summary>
    /// <param name="entities"></param>
    /// <param name="coveragePlanIds"></param>
    /// <returns></returns>
    Task<Result> BulkInsertAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds);
    /// <summary>
    /// BULK update
    /// </summary>
    /// <param name="entities"></param>
    /// <param name="coveragePlanIds"></param>
    /// <returns></returns>
    Task<Result> BulkUpdateAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds);
    /// <summary>
    /// BULK delete
    /// </summary>
    /// <param name="entities"></param>
    /// <param name="coveragePlanIds"></param>
    /// <returns></returns>
    Task<Result> BulkDeleteAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds);

    Task<Result> CoveragePlanServicesUpdateDataAsync(CreateUpdateCoveragePlanServiceValueObjectArgs args);

    /// <summary>
    /// Raising and discounting both take a price list id and a single percentage.
    /// </summary>
    Task<Result> RaiseMainPriceListServicesPriceAsync(Guid priceListId, decimal raisePercentage);

    Task<Result> DiscountMainPriceListServicesPriceAsync(Guid priceListId, decimal discountPercentage);

    /// <summary>
    /// Sets the price and deposit of one service within one price list.
    /// </summary>
    Task<Result> UpdateCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId, decimal servicePrice, decimal deposit);

    Task<Result> UpdateCoveragePlanValueObjectAsync(CreateUpdateCoveragePlanValueObjectArgs args);

    /// <summary>
    /// Accepts a list of creation args rather than built entities.
    /// </summary>
    Task<Result> AddPriceListServiceAsync(List<CreateCoveragePlanServiceArgs> args);

    Task<Result> DeleteCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId);

    /// <summary>
    /// Has the same parameters as UpdateCoveragePlanPriceListAsync, so only the method name chooses
    /// between them.
    /// </summary>
    Task<Result> UpdateCoveragePlanPriceListsAsync(
      Guid priceListId,
      string priceListCode,
      string priceListName);

    (decimal, decimal, decimal, decimal, decimal) CalculateServicePrices(decimal originalServicePrice, decimal originalDeposit, decimal discountPercentage, decimal coveragePercentage);
}
