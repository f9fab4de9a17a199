using Melteria.Masterdata.Args.CoveragePlan;

namespace Melteria.Masterdata.CoveragePlan;
/// <summary>
/// Coverage plans keep copies of price list, currency, provider and branch data, refreshed by the
/// Update methods below.
/// </summary>
public interface ICoveragePlanManager : IDomainService, ITransientDependency
{
    Task<Result<CoveragePlanEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<CoveragePlanEntity>>> CreateFilteredQuery(CoveragePlanCreateFilteredQueryArgs args);
    /// <summary>
    /// Get list of provider ids of a list of given coverage plan ids
    /// </summary>
    /// <param name="coveragePlanIds"></param>
    /// <returns></returns>
    Task<Result<List<Guid>>> GetProviderIdsByCoveragePlanIdAsync(List<Guid> coveragePlanIds);
    Task<Result<IQueryable<CoveragePlanEntity>>> GetQueryableAsync();
    Task<Result<CoveragePlanEntity>> CreateAsync(CoveragePlanEntity entity);
    Task<Result<CoveragePlanEntity>> UpdateAsync(CoveragePlanEntity entity, UpdateCoveragePlanArgs args);
    /// <summary>
    /// Get CoveragePlanLog list of a given CoveragePlan id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<IQueryable<CoveragePlanLogValueObject>>> GetCoveragePlanLogListByCoveragePlanIdAsync(Guid id);

    /// <summary>
    /// Update CoveragePlan PriceList Name
    /// </summary>
    /// <returns></returns>
    Task<Result> UpdateCoveragePlanPriceListsAsync(
      Guid priceListId,
      string priceListCode,
      string priceListName);

    /// <summary>
    /// Update CoveragePlan Currency Value object name
    /// </summary>
    /// <returns></returns>
    Task<Result> UpdateCoveragePlanCurrencyAsync(
      Guid currencyId,
      string currencyCode,
      string currencyName);

    /// <summary>
    /// Update CoveragePlan ValueObject insurance provider name
    /// </summary>
    /// <returns></returns>
    Task<Result> UpdateCoveragePlanInsuranceProviderAsync(
      Guid providerId,
      string providerCode,
      string providerName);


    /// <summary>
    /// Update CoveragePlanBranch branch name
    /// </summary>
    /// <returns></returns>
    Task<Result> UpdateCoveragePlanBranchValueObject(
      Guid branchId,
      string branchCode,
      string branchName,
      bool? active);

    /// <summary>
    /// Switches activation by id and returns the changed plan.
    /// </summary>
    Task<Result<CoveragePlanEntity>> ToggleCoveragePlanActivationAsync(Guid id, bool isActive);

    /// <summary>
    /// Synchronous: it only changes the entity in memory, so the caller must persist it.
    /// </summary>
    Result<CoveragePlanEntity> AddCoveragePlanBranchesList(CoveragePlanEntity entity, IReadOnlyCollection<CoveragePlanBranchValueObject> branches);

    /// <summary>
    /// Also works in memory only, adding one log entry to the plan.
    /// </summary>
    Result<CoveragePlanEntity> AddCoveragePlanLog(CoveragePlanEntity entity, CoveragePlanLogValueObject coveragePlanLog);

    Task<Result> DeleteAsync(Guid id);

    /// <summary>
    /// Deletes every plan in the list in one call.
    /// </summary>
    Task<Result> DeleteManyAsync(List<Guid> ids);

    /// <summary>
    /// Keyed by provider id, so it touches every plan of that provider.
    /// </summary>
    Task<Result> UpdateCoveragePlanDocumentsAsync(Guid providerId, CoveragePlanDocumentsArgs requiredDocuments);
}
