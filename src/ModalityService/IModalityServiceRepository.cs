/*
 * A modality service repository contract that adds deletion by modality id, two value-object
 * updates taking args objects, and bulk insert, update, insert-or-update and delete operations
 * over entity lists.
 */
using Melteria.Masterdata.Args.ModalityService;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.ModalityService;

public interface IModalityServiceRepository : IRepository<ModalityServiceEntity, Guid>
{
    Task DeleteModalityServiceAsync(Guid modalityId);

    Task UpdateServiceValueObjectAsync(ModalityServiceValueObjectArgs service);

    Task UpdateModalityValueObjectAsync(ModalityServiceModalityValueObjectArgs modality);

    Task BulkInsertOrUpdateAsync(List<ModalityServiceEntity> entities);
    Task BulkInsertAsync(List<ModalityServiceEntity> entities);
    Task BulkUpdateAsync(List<ModalityServiceEntity> entities);
    Task BulkDeleteAsync(List<ModalityServiceEntity> entities);
}
