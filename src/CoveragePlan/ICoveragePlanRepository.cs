/*
 * A coverage plan repository contract. Beyond generic CRUD, it declares updates taking a related
 * id with a code and name, a filtered query built from an args object, deletion by a list of ids,
 * bulk insert-or-update, and a sync flag applied across a list of ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melteria.Masterdata.Args.CoveragePlan;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.CoveragePlan;

public interface ICoveragePlanRepository : IRepository<CoveragePlanEntity, Guid>
{
    /// <summary>
    /// active is nullable, so callers may leave it unset.
    /// </summary>
    Task UpdateCoveragePlanBranchValueObject(Guid branchId, string branchCode, string branchName, bool? active);
    
    Task UpdateCoveragePlanCurrencyAsync(Guid currencyId, string currencyCode, string currencyName);

    Task UpdateCoveragePlanInsuranceProviderAsync(Guid providerId, string providerCode, string providerName);

    Task UpdateCoveragePlanPriceListAsync(Guid priceListId, string priceListCode, string priceListName);

    Task<IQueryable<CoveragePlanEntity>> CreateFilteredQueryAsync(CoveragePlanCreateFilteredQueryArgs args);

    Task DeleteManyAsync(List<Guid> ids);

    Task BulkInsertOrUpdateAsync(List<CoveragePlanEntity> entities);
    Task UpdateCoveragePlanSyncAsync(List<Guid> ids, bool enableSync);
}
