/*
 * Declares branch domain operations: the usual get, query, create, update and delete, plus adding
 * and removing a branch's working times and additional info. Further members take a price list or
 * user id with new code and name values.
 */
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.Branch;

namespace Melteria.Masterdata.Branch;
public interface IBranchManager : IDomainService, ITransientDependency
{
    Task<Result<BranchEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<BranchEntity>>> CreateFilteredQueryAsync(BranchCreateFilteredQueryArgs args);
    Task<Result<IQueryable<BranchEntity>>> GetQueryableAsync();
    Task<Result<BranchEntity>> CreateAsync(BranchEntity entity);
    Task<Result<BranchEntity>> UpdateAsync(BranchEntity entity, UpdateBranchArgs args);
    Task<Result> DeleteAsync(Guid id);
    /// <summary>
    /// Each tuple carries a day of week as a byte and two TimeSpan values marking the start and
    /// end.
    /// </summary>
    Task<Result<BranchEntity>> AddWorkingTimesAsync(
        BranchEntity entity, List<(byte dayOfWeek, TimeSpan FromOn, TimeSpan ToTime)> args);
    Task RemoveWorkingTimesAsync(BranchEntity entity);
    Task<Result<BranchEntity>> AddAdditionalInfoAsync(BranchEntity entity, AddAdditionalInfoToBranchArgs args);
    /// <summary>
    /// Works from a branch id rather than a loaded entity, unlike the add and remove variants.
    /// </summary>
    Task<Result> UpdateAdditionalInfoAsync(Guid branchId, UpdateAdditionalInfoValueObjectArgs args);
    Task RemoveAdditionalInfoAsync(BranchEntity entity);
    Task<Result> UpdateBranchPriceListsAsync(Guid priceListId, string priceListCode, string priceListName);
    Task<Result> UpdateBranchLocalUserAsync(Guid userId, string userName);
}
