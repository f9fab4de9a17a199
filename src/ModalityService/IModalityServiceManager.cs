using FluentResults;
using Melteria.Masterdata.Args.ModalityService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.ModalityService;

/// <summary>
/// Domain service contract for the link between modalities and services. DeleteModalityServiceAsync
/// removes every link of one modality, and the value object update calls push changed service or
/// modality data into the copies held on these links. UpdateManyModalityServicesAsync takes all
/// entities for one modality id at once.
/// </summary>
public interface IModalityServiceManager : IDomainService
{
    /// <summary>
    /// Get a Modality Service
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<ModalityServiceEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable Modality Services object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<ModalityServiceEntity>>> CreateFilteredQuery(ModalityServiceCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of Modality Services object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ModalityServiceEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new Modality Services
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ModalityServiceEntity>> CreateAsync(ModalityServiceEntity entity);
    /// <summary>
    /// Update Modality Service
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ModalityServiceEntity>> UpdateAsync(ModalityServiceEntity entity, UpdateModalityServiceArgs args);
    /// <summary>
    /// Delete Modality Service by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
    /// <summary>
    /// Delete Modality Service by modality id
    /// </summary>
    /// <param name="modalityId"></param>
    /// <returns></returns>
    Task<Result> DeleteModalityServiceAsync(Guid modalityId);
    /// <summary>
    /// Update ModalityService value object
    /// </summary>
    /// <param name="service"></param>
    /// <returns></returns>
    Task<Result> UpdateServiceValueObjectAsync(ModalityServiceValueObjectArgs service);
    /// <summary>
    /// Update ModalityService value object
    /// </summary>
    /// <param name="modality"></param>
    /// <returns></returns>
    Task<Result> UpdateModalityValueObjectAsync(ModalityServiceValueObjectArgs modality);
    /// <summary>
    /// Update many Modality Services of a modality
    /// </summary>
    /// <param name="modalityId"></param>
    /// <param name="entities"></param>
    /// <returns></returns>
    Task<Result> UpdateManyModalityServicesAsync(Guid modalityId, List<ModalityServiceEntity> entities);
}
