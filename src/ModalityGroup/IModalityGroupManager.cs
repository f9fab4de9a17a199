using FluentResults;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.ModalityGroup;

/// <summary>
/// Read-only contract for modality groups. It offers only lookups, so groups are not created,
/// changed or deleted through this service.
/// </summary>
public interface IModalityGroupManager : IDomainService
{
    /// <summary>
    /// Get a modality group
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<ModalityGroupEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable modality group object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ModalityGroupEntity>>> GetQueryableAsync();
}
