/*
 * Rewrites the copies that branches keep of providers, coverage plans, users and additional-info
 * types. Each method loads the matching branches as tracked entities, changes the copies in memory
 * and passes the loaded list to UpdateManyAsync. Only the additional-info method builds new value
 * objects; the others edit the tracked copies in place.
 */
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Branch;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// Rewrites the copies that branches keep of providers, coverage plans, users and additional-info types.
/// </summary>
public class EfCoreBranchRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, BranchEntity, Guid>(dbContext), IBranchRepository
{
    /// <summary>
    /// Returns the repository's queryable with change tracking switched off.
    /// </summary>
    public async Task<IQueryable<BranchEntity>> GetQueryableWithNoTrackingAsync(CancellationToken cancellationToken = default)
        => (await GetQueryableAsync()).AsNoTracking();

    /// <summary>Branch <paramref name="id"/>'s values of the type take the type's new name, regex and obligatoriness.</summary>
    public async Task UpdateBranchAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args)
    {
        // Loads at most the one branch with this id, and an empty list when there is none.
        var branches = await DbContext.Set<BranchEntity>().Where(x => x.Id == id).ToListAsync();
        foreach (var branch in branches)
        {
            // Rebuilds the whole list: entries of other types are kept as they are, while each
            // entry of the given type is replaced by a new value that keeps its branch id, branch
            // code, type id and stored value but takes the new type name, regex and
            // obligatoriness.
            branch.AddBranchAdditionalInfoList(branch.AdditionalInfo
                .Select(x => x.AdditionalInfoTypeId != args.AdditionalInfoTypeId ? x
                    : BranchAdditionalInfoValueObject.Create(x.BranchId, x.BranchCode, x.AdditionalInfoTypeId,
                        args.AdditionalInfoTypeName, x.AdditionalInfoValue, args.ValidationRegex, args.Obligatoriness))
                .ToList());
        }
        await UpdateManyAsync(branches);
    }

    public async Task UpdateBranchDefaultCoverageProviderAsync(Guid providerId, string providerCode, string providerName)
    {
        // Only branches whose default coverage has this provider id are loaded, which is why the
        // loop can dereference DefaultCoverage.
        var branches = await DbContext.Set<BranchEntity>().Where(x => x.DefaultCoverage!.ProviderId == providerId).ToListAsync();
        foreach (var coverage in branches.Select(x => x.DefaultCoverage!))
        {
            // The tracked coverage copy is edited in place, and UpdateManyAsync saves the change.
            coverage.ProviderCode = providerCode;
            coverage.ProviderName = providerName;
        }
        await UpdateManyAsync(branches);
    }

    public async Task UpdateBranchDefaultCoveragePlanAsync(Guid coveragePlanId, string coveragePlanCode, string coveragePlanName)
    {
        var branches = await DbContext.Set<BranchEntity>().Where(x => x.DefaultCoverage!.CoveragePlanId == coveragePlanId).ToListAsync();
        foreach (var coverage in branches.Select(x => x.DefaultCoverage!))
        {
            coverage.CoveragePlanCode = coveragePlanCode;
            coverage.CoveragePlanName = coveragePlanName;
        }
        await UpdateManyAsync(branches);
    }

    public async Task UpdateBranchLocalUserAsync(Guid userId, string userName)
    {
        // Loads only branches that list this user. The next filter is still needed because a
        // branch's list can hold other users too.
        var branches = await DbContext.Set<BranchEntity>().Where(x => x.ResponsiblePersonals.Any(u => u.UserId == userId)).ToListAsync();
        foreach (var user in branches.SelectMany(x => x.ResponsiblePersonals).Where(u => u.UserId == userId))
        {
            user.UserName = userName;
        }
        await UpdateManyAsync(branches);
    }
}
