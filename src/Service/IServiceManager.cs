using FluentResults;
using Melteria.Masterdata.Args.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Service;

/// <summary>
/// Domain service contract for services and the body part, classification and service group data
/// copied onto them. The update calls take the source id with its new code and name and rewrite
/// every stored copy. The delete calls remove a body part or classification from services once that
/// record itself is deleted.
/// </summary>
public interface IServiceManager : IDomainService
{
    /// <summary>
    /// Get a service
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<ServiceEntity>> GetAsync(Guid id);
    /// <summary>
    /// Get service by name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    Task<Result<ServiceEntity>> GetServiceByNameAsync(string name);
    /// <summary>
    /// Create a IQueryable services object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<ServiceEntity>>> CreateFilteredQuery(ServiceCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable services object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ServiceEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new service
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ServiceEntity>> CreateAsync(ServiceEntity entity);
    /// <summary>
    /// Update service
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ServiceEntity>> UpdateAsync(ServiceEntity entity, UpdateServiceArgs args);
    /// <summary>
    /// Update BodyParts value object
    /// </summary>
    /// <param name="bodyPartId"></param>
    /// <param name="bodyPartCode"></param>
    /// <param name="bodyPartName"></param>
    /// <returns></returns>
    Task<Result> UpdateServiceBodyPartAsync(Guid bodyPartId, string bodyPartCode, string bodyPartName);
    /// <summary>
    /// Add a BodyParts
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ServiceEntity>> AddBodyPartsAsync(ServiceEntity entity, AddBodyPartsToServiceArgs args);
    /// <summary>
    /// Remove BodyParts
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result> RemoveServiceBodyPartsAsync(ServiceEntity entity);

    /// <summary>
    /// Delete service bodyPart if bodyPart delted
    /// </summary>
    /// <param name="bodyPartId"></param>
    /// <returns></returns>
    Task<Result> DeleteServiceBodyPartAsync(Guid bodyPartId);
    /// <summary>
    /// Update service classification
    /// </summary>
    /// <param name="classificationId"></param>
    /// <param name="classificationCode"></param>
    /// <param name="classificationName"></param>
    /// <returns></returns>
    Task<Result> UpdateServiceClassificationAsync(Guid classificationId, string classificationCode, string classificationName);
    /// <summary>
    /// Delete service classification if classification delted
    /// </summary>
    /// <param name="classificationId"></param>
    /// <returns></returns>
    Task<Result> DeleteServiceClassificationAsync(Guid classificationId);
    /// <summary>
    /// Update service serviceGroup
    /// </summary>
    /// <param name="serviceGroupId"></param>
    /// <param name="serviceGroupCode"></param>
    /// <param name="serviceGroupName"></param>
    /// <returns></returns>
    Task<Result> UpdateServiceServiceGroupAsync(Guid serviceGroupId, string serviceGroupCode, string serviceGroupName);
    /// <summary>
    /// Delete service by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
    /// <summary>
    /// Update many services
    /// </summary>
    /// <param name="entities"></param>
    /// <returns></returns>
    Task<Result> UpdateManyServicesAsync(List<ServiceEntity> entities);
}
