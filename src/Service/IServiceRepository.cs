/*
 * Extends the ABP generic repository for service entities with methods that take an id plus code
 * and name for body parts, classifications and service groups, deletions by id, and list-based
 * bulk insert, update and delete.
 */
using Melteria.Masterdata.Service;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.Service;

public interface IServiceRepository : IRepository<ServiceEntity, Guid>
{
    Task UpdateServiceBodyPartsAsync(Guid id, string code, string name);

    Task DeleteServiceBodyPartAsync(Guid id);

    Task UpdateServiceClassificationAsync(Guid id, string code, string name);

    Task DeleteServiceClassificationAsync(Guid id);

    Task UpdateServiceServiceGroupAsync(Guid id, string code, string name);

    Task BulkInsertAsync(List<ServiceEntity> entities);

    Task BulkUpdateAsync(List<ServiceEntity> entities);

    Task BulkDeleteAsync(List<ServiceEntity> entities);
}
