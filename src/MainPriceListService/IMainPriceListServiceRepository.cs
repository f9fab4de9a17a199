/*
 * A main price list service repository contract that adds an args-based service update, deletion
 * by service id, and bulk insert, update, insert-or-update and delete operations over entity
 * lists.
 */
using Melteria.Masterdata.Args.MainPriceListService;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.MainPriceListService;
public interface IMainPriceListServiceRepository : IRepository<MainPriceListServiceEntity, Guid>
{
    Task UpdateMainPriceListsServiceAsync(UpdateServiceValueObjectArgs args);

    Task DeleteMainPriceListsServiceAsync(Guid serviceId);

    Task BulkInsertOrUpdateAsync(List<MainPriceListServiceEntity> entities);
    Task BulkInsertAsync(List<MainPriceListServiceEntity> entities);
    Task BulkUpdateAsync(List<MainPriceListServiceEntity> entities);
    Task BulkDeleteAsync(List<MainPriceListServiceEntity> entities);
}
