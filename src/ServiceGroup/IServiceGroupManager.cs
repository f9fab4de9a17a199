using FluentResults;
using Melteria.Masterdata.Args.ServiceGroup;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.ServiceGroup;

/// <summary>
/// Domain service contract for service groups. It has two queryable calls, GetQueryableAsync and
/// GetAllQueryableAsync; their difference depends on the implementation, so check it before
/// choosing one. Each call reports its outcome as a result object.
/// </summary>
public interface IServiceGroupManager : IDomainService
{
    /// <summary>
    /// Get a service group
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<ServiceGroupEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable service group object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<ServiceGroupEntity>>> CreateFilteredQuery(ServiceGroupCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of service group object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ServiceGroupEntity>>> GetQueryableAsync();
    /// <summary>
    /// Get queryable of service group object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ServiceGroupEntity>>> GetAllQueryableAsync();
    /// <summary>
    /// Create a new service group
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ServiceGroupEntity>> CreateAsync(ServiceGroupEntity entity);
    /// <summary>
    /// Update service group
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ServiceGroupEntity>> UpdateAsync(ServiceGroupEntity entity, UpdateServiceGroupArgs args);
    /// <summary>
    /// Delete service group by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
