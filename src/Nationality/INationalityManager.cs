using FluentResults;
using Melteria.Masterdata.Args.Nationality;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Nationality;

/// <summary>
/// Domain service contract for nationality records. Failures come back as failed results that
/// callers check before reading Value. UpdateAsync works on an entity the caller has already
/// loaded, and the queryables are deferred until enumerated.
/// </summary>
public interface INationalityManager : IDomainService
{
    /// <summary>
    /// Get a nationality object
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<NationalityEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a queryable nationality object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<NationalityEntity>>> CreateFilteredQuery(NationalityCreateFilteredQueryArgs args);
    /// <summary>
    ///  Get queryable nationality object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<NationalityEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new nationality
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<NationalityEntity>> CreateAsync(NationalityEntity entity);
    /// <summary>
    /// Update nationality
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<NationalityEntity>> UpdateAsync(NationalityEntity entity, UpdateNationalityArgs args);
    /// <summary>
    /// Delete nationality by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
