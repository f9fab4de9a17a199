using FluentResults;
using Melteria.Masterdata.Args.ServiceType;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.ServiceType;

/// <summary>
/// Domain service contract for service type records. Outcomes come back as result objects, not
/// exceptions, so callers check IsFailed first. UpdateAsync takes an entity that is already loaded.
/// </summary>
public interface IServiceTypeManager : IDomainService
{
    /// <summary>
    /// Get a service type
    /// </summary>
    Task<Result<ServiceTypeEntity>> GetAsync(Guid id);

    /// <summary>
    /// Create a IQueryable service type object
    /// </summary>
    Task<Result<IQueryable<ServiceTypeEntity>>> CreateFilteredQuery(ServiceTypeCreateFilteredQueryArgs args);

    /// <summary>
    /// Get queryable of service type object
    /// </summary>
    Task<Result<IQueryable<ServiceTypeEntity>>> GetQueryableAsync();

    /// <summary>
    /// Create a new service type
    /// </summary>
    Task<Result<ServiceTypeEntity>> CreateAsync(ServiceTypeEntity entity);

    /// <summary>
    /// Update service type
    /// </summary>
    Task<Result<ServiceTypeEntity>> UpdateAsync(ServiceTypeEntity entity, UpdateServiceTypeArgs args);

    /// <summary>
    /// Delete service type by id
    /// </summary>
    Task<Result> DeleteAsync(Guid id);
}
