/*
 * Declares domain operations for additional info entries, with single and batch create, update and
 * delete. Lookups narrow by an optional entity type id or additional info type id and return
 * queryables for the caller to refine.
 */
using Melteria.Masterdata.Args.AdditionalInfo;

namespace Melteria.Masterdata.AdditionalInfo;
public interface IAdditionalInfoManager : IDomainService, ITransientDependency
{
    Task<Result<AdditionalInfoEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<AdditionalInfoEntity>>> CreateFilteredQueryAsync(Guid? entityTypeId);
    Task<Result<IQueryable<AdditionalInfoEntity>>> GetQueryableAsync();
    Task<Result<AdditionalInfoEntity>> CreateAsync(AdditionalInfoEntity entity);
    Task<Result<List<AdditionalInfoEntity>>> CreateManyAsync(List<AdditionalInfoEntity> entities);
    Task<Result<IQueryable<AdditionalInfoEntity>>> GetListByAdditionalInfoTypeIdAsync(Guid? additionalInfoTypeId);
    Task<Result<AdditionalInfoEntity>> UpdateAsync(
        AdditionalInfoEntity entity, UpdateAdditionalInfoArgs args);
    /// <summary>
    /// Applies one set of update args to every entry selected by the type id and reports only
    /// success or failure.
    /// </summary>
    Task<Result> UpdateManyAsync(Guid? additionalInfoTypeId, UpdateAdditionalInfoArgs args);
    /// <summary>
    /// Returns a plain Task, so failures can only surface as exceptions.
    /// </summary>
    Task DeleteManyAsync(List<AdditionalInfoEntity> entities);
}
