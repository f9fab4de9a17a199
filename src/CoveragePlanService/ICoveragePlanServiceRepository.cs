/*
 * A repository contract for coverage plan services. It adds a filtered query, value-object updates
 * taking args or an id with a code and name, and deletion by price list and service id. It also
 * declares bulk insert, update, insert-or-update, delete and read operations over entity lists,
 * plus a sync flag set across ids.
 */
using Melteria.Masterdata.Args.CoveragePlanService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.CoveragePlanService;

public interface ICoveragePlanServiceRepository : IRepository<CoveragePlanServiceEntity, Guid>
{
    /// <summary>
    /// coveragePlanId and serviceIds are required. The name, lockSynchronization and code filters
    /// default to null when omitted.
    /// </summary>
    Task<IQueryable<CoveragePlanServiceEntity>> CreateServicesFilteredQueryAsync(Guid coveragePlanId, List<Guid> serviceIds, string? serviceName = null, bool? lockSynchronization = default, string? code = null);

    Task ServicesUpdateAsync(CreateUpdateCoveragePlanServiceValueObjectArgs args);
    Task MainPriceListUpdateAsync(Guid priceListId,string priceListCode, string priceListName);
    Task CoveragePlanUpdateAsync(CreateUpdateCoveragePlanValueObjectArgs args);
    Task DeleteCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId);
    
    Task BulkInsertOrUpdateAsync(List<CoveragePlanServiceEntity> entities);
    Task BulkInsertAsync(List<CoveragePlanServiceEntity> entities);
    Task BulkUpdateAsync(List<CoveragePlanServiceEntity> entities);
    Task BulkDeleteAsync(List<CoveragePlanServiceEntity> entities);
    Task BulkReadAsync(List<CoveragePlanServiceEntity> entities);
    
    Task UpdateCoveragePlanSyncAsync(List<Guid> ids, bool enableSync);

}
