using FluentResults;
using Melteria.Masterdata.Args.Modality;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Modality;

/// <summary>
/// Domain service contract for modality records. Besides the usual lookups and changes, it keeps
/// the branch and room copies stored on modalities in step with their source records.
/// </summary>
public interface IModalityManager : IDomainService
{
    /// <summary>
    /// Get a modality
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<ModalityEntity>> GetAsync(Guid id);
    /// <summary>
    ///  Create Queryable modalities object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<ModalityEntity>>> CreateFilteredQuery(ModalityCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of modalities object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ModalityEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new modality
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ModalityEntity>> CreateAsync(ModalityEntity entity);
    /// <summary>
    /// Update modality
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ModalityEntity>> UpdateAsync(ModalityEntity entity, UpdateModalityArgs args);
    /// <summary>
    /// Delete modality by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);

    /// <summary>
    /// Refreshes the branch data copied onto modalities after that branch changes, so the copies do
    /// not go stale.
    /// </summary>
    Task<Result> UpdateBranchValueObjectAsync(ModalityValueObjectArgs branch);
    /// <summary>
    /// Refreshes the room data copied onto modalities after that room changes.
    /// </summary>
    Task<Result> UpdateRoomValueObjectAsync(ModalityValueObjectArgs room);

    /// <summary>
    /// Looks up a single modality by its name; failure reports a missing match.
    /// </summary>
    Task<Result<ModalityEntity>> GetModalityByNameAsync(string name);
}
