/*
 * Updates coverage plans when records they copy change: branches, currencies, insurance providers
 * and linked price lists. It also builds the filtered plan query and switches plan synchronization
 * on or off. Each update loads the matching plans as tracked entities, changes their copies in
 * memory and saves once through the context. The bulk writes come from EfCoreBulkRepository.
 */
using Melteria.Masterdata.Args.CoveragePlan;
using Melteria.Masterdata.CoveragePlan;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreCoveragePlanRepository(MasterdataDbContext dbContext)
    : EfCoreBulkRepository<CoveragePlanEntity>(dbContext), ICoveragePlanRepository
{
    /// <summary>A null active keeps each copy's flag.</summary>
    public async Task UpdateCoveragePlanBranchValueObject(Guid branchId, string branchCode, string branchName, bool? active)
    {
        // A plan can list several branches, so only the matching branch copies are edited
        // afterwards.
        var plans = await DbContext.Set<CoveragePlanEntity>().Where(x => x.Branches.Any(b => b.BranchId == branchId)).ToListAsync();
        foreach (var branch in plans.SelectMany(x => x.Branches).Where(b => b.BranchId == branchId))
        {
            branch.BranchCode = branchCode;
            branch.BranchName = branchName;
            // For example, an active of null keeps a copy's current flag, while false switches it
            // off whatever it was before.
            branch.Active = active ?? branch.Active;
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task UpdateCoveragePlanCurrencyAsync(Guid currencyId, string currencyCode, string currencyName)
    {
        foreach (var plan in await DbContext.Set<CoveragePlanEntity>().Where(x => x.Currency.Id == currencyId).ToListAsync())
        {
            // Each matching plan gets a new currency copy built from the given values, replacing
            // the old one.
            plan.Currency = CoveragePlanCurrencyValueObject.Create(currencyId, currencyCode, currencyName);
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task UpdateCoveragePlanInsuranceProviderAsync(Guid providerId, string providerCode, string providerName)
    {
        foreach (var plan in await DbContext.Set<CoveragePlanEntity>().Where(x => x.InsuranceProvider.InsuranceProviderId == providerId).ToListAsync())
        {
            plan.InsuranceProvider = CoveragePlanInsuranceProviderValueObject.Create(providerId, providerCode, providerName);
        }
        await DbContext.SaveChangesAsync();
    }

    /// <summary>Rewrites the code and name of every linked price list (parent, complementary, last) with that id.</summary>
    public async Task UpdateCoveragePlanPriceListAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        // A plan is loaded if any of its three price-list slots links to this price list.
        var plans = await DbContext.Set<CoveragePlanEntity>()
            .Where(x => x.ParentCoveragePlan!.PriceListId == priceListId || x.ComplementaryCoveragePlan!.PriceListId == priceListId
                        || x.LastComplementaryCoveragePlan!.PriceListId == priceListId).ToListAsync();
        foreach (var priceList in plans.SelectMany(x => new[] { x.ParentCoveragePlan, x.ComplementaryCoveragePlan, x.LastComplementaryCoveragePlan }))
        {
            // The null-conditional check skips empty slots. If the same list fills two slots of
            // one plan, both slots are rewritten.
            if (priceList?.PriceListId == priceListId)
            {
                priceList.PriceListCode = priceListCode;
                priceList.PriceListName = priceListName;
            }
        }
        await DbContext.SaveChangesAsync();
    }

    public Task<IQueryable<CoveragePlanEntity>> CreateFilteredQueryAsync(CoveragePlanCreateFilteredQueryArgs args)
    {
        // Name matches by substring, and a blank or whitespace-only name skips that filter. The
        // query is returned unexecuted.
        var query = DbContext.Set<CoveragePlanEntity>()
            .WhereIf(!string.IsNullOrWhiteSpace(args.Name), x => x.Name.Contains(args.Name!))
            .WhereIf(args.Active.HasValue, x => x.Active == args.Active)
            .WhereIf(args.InsuranceProviderId.HasValue, x => x.InsuranceProvider.InsuranceProviderId == args.InsuranceProviderId);
        return Task.FromResult(query);
    }

    /// <summary>
    /// Forwards the list of ids to the base repository's delete by ids.
    /// </summary>
    public Task DeleteManyAsync(List<Guid> ids) => base.DeleteManyAsync(ids);

    /// <summary>enableSync unlocks the plans' synchronization; false locks it.</summary>
    public async Task UpdateCoveragePlanSyncAsync(List<Guid> ids, bool enableSync)
    {
        foreach (var plan in await DbContext.Set<CoveragePlanEntity>().Where(x => ids.Contains(x.Id)).ToListAsync())
        {
            // Stores the inverse of the flag: enableSync true sets LockSynchronization to false,
            // and enableSync false sets it to true.
            plan.LockSynchronization = !enableSync;
        }
        await DbContext.SaveChangesAsync();
    }
}
