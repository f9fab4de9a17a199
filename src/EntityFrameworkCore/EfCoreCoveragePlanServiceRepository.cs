/*
 * Keeps the coverage-plan service rows in step with the services, price lists and coverage plans
 * they copy, and builds their filtered query. Each update method loads the matching rows into the
 * context, changes their copies in memory and writes them all with one SaveChangesAsync call. The
 * filter method only composes a query, which the caller runs.
 */
using Melteria.Masterdata.Args.CoveragePlanService;
using Melteria.Masterdata.CoveragePlanService;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreCoveragePlanServiceRepository(MasterdataDbContext dbContext)
    : EfCoreBulkRepository<CoveragePlanServiceEntity>(dbContext), ICoveragePlanServiceRepository
{
    /// <summary>An empty or null serviceIds does not narrow; code matches the service's code or the provider's.</summary>
    public Task<IQueryable<CoveragePlanServiceEntity>> CreateServicesFilteredQueryAsync(Guid coveragePlanId, List<Guid> serviceIds,
        string? serviceName = null, bool? lockSynchronization = default, string? code = null)
    {
        // Each WhereIf adds its condition only when its flag holds, so with only coveragePlanId
        // given, every row of that plan matches. serviceName is a substring test; code is an exact
        // match.
        var query = DbContext.Set<CoveragePlanServiceEntity>().Where(x => x.CoveragePlan.Id == coveragePlanId)
            .WhereIf(serviceIds != null && serviceIds.Count > 0, x => serviceIds!.Contains(x.Service.Id))
            .WhereIf(!string.IsNullOrWhiteSpace(serviceName), x => x.Service.Name!.Contains(serviceName!))
            .WhereIf(lockSynchronization.HasValue, x => x.LockSynchronization == lockSynchronization)
            .WhereIf(!string.IsNullOrWhiteSpace(code), x => x.Service.Code == code || x.ProviderServiceCode == code);
        // No database call happens here; the query runs only when the caller enumerates it.
        return Task.FromResult(query);
    }

    public async Task ServicesUpdateAsync(CreateUpdateCoveragePlanServiceValueObjectArgs args)
    {
        // Rows are matched by service id alone, across every coverage plan.
        foreach (var row in await DbContext.Set<CoveragePlanServiceEntity>().Where(x => x.Service.Id == args.ServiceId).ToListAsync())
        {
            // Create runs once per row, so no two rows share one copy instance, which EF Core does
            // not allow for owned types.
            row.Service = CoveragePlanServiceValueObject.Create(args);
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task MainPriceListUpdateAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        foreach (var row in await DbContext.Set<CoveragePlanServiceEntity>().Where(x => x.MainPriceList.Id == priceListId).ToListAsync())
        {
            // Only the code and name change; the id and the other values of the copy stay as
            // stored.
            row.MainPriceList.Code = priceListCode;
            row.MainPriceList.Name = priceListName;
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task CoveragePlanUpdateAsync(CreateUpdateCoveragePlanValueObjectArgs args)
    {
        foreach (var row in await DbContext.Set<CoveragePlanServiceEntity>().Where(x => x.CoveragePlan.Id == args.Id).ToListAsync())
        {
            row.CoveragePlan = CoveragePlanValueObject.Create(args);
        }
        await DbContext.SaveChangesAsync();
    }

    /// <summary>
    /// Both ids must match: a row of the same service under another price list is kept.
    /// </summary>
    public Task DeleteCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId)
        => DeleteAsync(x => x.MainPriceList.Id == priceListId && x.Service.Id == serviceId);

    /// <summary>Overwrites the given rows' values with the stored ones.</summary>
    public async Task BulkReadAsync(List<CoveragePlanServiceEntity> entities)
    {
        foreach (var entity in entities)
        {
            // Each entity is reloaded in list order, with one query per entity; an empty list does
            // nothing.
            await DbContext.Entry(entity).ReloadAsync();
        }
    }

    /// <summary>enableSync unlocks the rows' synchronization; false locks it.</summary>
    public async Task UpdateCoveragePlanSyncAsync(List<Guid> ids, bool enableSync)
    {
        foreach (var row in await DbContext.Set<CoveragePlanServiceEntity>().Where(x => ids.Contains(x.Id)).ToListAsync())
        {
            // The flag is inverted, so enableSync true stores false. Ids with no stored row are
            // skipped.
            row.LockSynchronization = !enableSync;
        }
        await DbContext.SaveChangesAsync();
    }
}
