using FluentResults;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Title;

/// <summary>
/// Domain service contract for titles. CreateFilteredQuery filters by name only, and a null name
/// presumably applies no filter. UpdateAsync sets the name on an entity the caller already loaded.
/// </summary>
public interface ITitleManager : IDomainService
{
    /// <summary>
    /// Get a title 
    /// </summary>
    /// <returns></returns>
    Task<Result<TitleEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable title object
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    Task<Result<IQueryable<TitleEntity>>> CreateFilteredQuery(string? name);
    /// <summary>
    /// Get queryable os title object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<TitleEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new title
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<TitleEntity>> CreateAsync(TitleEntity entity);
    /// <summary>
    /// Update title
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    Task<Result<TitleEntity>> UpdateAsync(TitleEntity entity, string name);
    /// <summary>
    /// Delete title by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
