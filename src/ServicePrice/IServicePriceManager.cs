using FluentResults;
using Melteria.Masterdata.Args.ServicePrice;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.ServicePrice;

/// <summary>
/// Domain service contract for service price records. Each call reports its outcome through a
/// result object, so callers check IsFailed before using Value. UpdateAsync applies the args to an
/// entity the caller loaded first, and the queryables are deferred until enumerated.
/// </summary>
public interface IServicePriceManager : IDomainService
{
    /// <summary>
    /// Get a service price
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<ServicePriceEntity>> GetAsync(Guid id);

    /// <summary>
    /// Create a IQueryable service price object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<ServicePriceEntity>>> CreateFilteredQuery(ServicePriceCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of service price object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ServicePriceEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new service price
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ServicePriceEntity>> CreateAsync(ServicePriceEntity entity);
    /// <summary>
    /// Update service price
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ServicePriceEntity>> UpdateAsync(ServicePriceEntity entity, UpdateServicePriceArgs args);
    /// <summary>
    /// Delete service price by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
