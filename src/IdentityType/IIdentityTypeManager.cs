using FluentResults;
using Melteria.Masterdata.Args.IdentityType;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.IdentityType;

/// <summary>
/// Domain service contract for identity type records. Each call returns a FluentResults result, so
/// a missing record or a rejected change shows up as a failed result to check, not as a thrown
/// value. UpdateAsync applies the args to an entity the caller has already loaded.
/// </summary>
public interface IIdentityTypeManager : IDomainService
{
    /// <summary>
    /// Get an  identity type
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<IdentityTypeEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable identity type object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<IdentityTypeEntity>>> CreateFilteredQuery(IdentityTypeCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of identity type object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<IdentityTypeEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new identity type
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<IdentityTypeEntity>> CreateAsync(IdentityTypeEntity entity);
    /// <summary>
    /// Update identity type
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IdentityTypeEntity>> UpdateAsync(IdentityTypeEntity entity, UpdateIdentityTypeArgs args);
    /// <summary>
    /// Delete identity by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
