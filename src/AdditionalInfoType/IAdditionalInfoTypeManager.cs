/*
 * Declares the domain operations for additional info types; unlike most managers here, its base
 * queryable is keyed by an entity type string.
 */
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.AdditionalInfoType;

namespace Melteria.Masterdata.AdditionalInfoType;

public interface IAdditionalInfoTypeManager : IDomainService, ITransientDependency
{
    Task<Result<AdditionalInfoTypeEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<AdditionalInfoTypeEntity>>> CreateFilteredQuery(AdditionalInfoTypeCreateFilteredQueryArgs args);
    Task<Result<IQueryable<AdditionalInfoTypeEntity>>> GetQueryableAsync(string entityType);
    Task<Result<AdditionalInfoTypeEntity>> CreateAsync(AdditionalInfoTypeEntity entity);
    Task<Result<AdditionalInfoTypeEntity>> UpdateAsync(AdditionalInfoTypeEntity entity, UpdateAdditionalInfoTypeArgs args);
    /// <summary>
    /// Returns a plain Task rather than a Result, so a caller gets no failure value to inspect.
    /// </summary>
    Task DeleteAsync(Guid id);
}
