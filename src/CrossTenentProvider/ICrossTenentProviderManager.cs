using FluentResults;
using Melteria.Masterdata.Args.CrossTenentProvider;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.CrossTenentProvider;

/// <summary>
/// Domain service contract for cross-tenant provider records. Every operation except none reports
/// failure through a FluentResults result rather than by throwing, so callers must check IsFailed
/// before reading Value. The query methods return an IQueryable that is not yet executed; filtering
/// and paging compose onto it and run when enumerated.
/// </summary>
public interface ICrossTenentProviderManager : IDomainService
{
    /// <summary>
    /// Get a cross-tenant provider
    /// </summary>
    Task<Result<CrossTenentProviderEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable cross-tenant providers object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<CrossTenentProviderEntity>>> CreateFilteredQuery(CrossTenentProviderCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of cross-tenant providers object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<CrossTenentProviderEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new cross-tenant provider
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<CrossTenentProviderEntity>> CreateAsync(CrossTenentProviderEntity entity);
    /// <summary>
    /// Update cross-tenant provider
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<CrossTenentProviderEntity>> UpdateAsync(CrossTenentProviderEntity entity, UpdateCrossTenentProviderArgs args);
    /// <summary>
    /// Delete cross-tenant provider by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
