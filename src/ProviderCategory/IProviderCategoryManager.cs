using FluentResults;
using Melteria.Masterdata.Args.ProviderCategory;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.ProviderCategory;

/// <summary>
/// Domain service contract for provider category records. Every call reports its outcome through a
/// result object that callers check before using Value. UpdateAsync applies the args to an entity
/// loaded beforehand, and queryables run only when enumerated.
/// </summary>
public interface IProviderCategoryManager : IDomainService
{
    /// <summary>
    /// Get a provider category
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<ProviderCategoryEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable provider category object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<ProviderCategoryEntity>>> CreateFilteredQuery(ProviderCategoryCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of provider category object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ProviderCategoryEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new provider category
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ProviderCategoryEntity>> CreateAsync(ProviderCategoryEntity entity);
    /// <summary>
    /// Update provider category
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ProviderCategoryEntity>> UpdateAsync(ProviderCategoryEntity entity, UpdateProviderCategoryArgs args);
    /// <summary>
    /// Delete provider category by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
