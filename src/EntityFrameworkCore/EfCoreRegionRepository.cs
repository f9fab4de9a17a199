using Melteria.Masterdata.Region;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// Each rename rewrites the copied name on the matching regions, saves them and returns them with
/// the new name (the manager publishes one event per returned region).
/// </summary>
public class EfCoreRegionRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, RegionEntity, Guid>(dbContext), IRegionRepository
{
    public async Task<IQueryable<RegionEntity>> UpdateRegionCountryAsync(Guid id, string name)
    {
        var regions = await (await GetQueryableAsync()).Where(x => x.Country.CountryId == id).ToListAsync();
        regions.ForEach(x => x.Country.CountryName = name);
        await UpdateManyAsync(regions);
        return regions.AsQueryable();
    }

    public async Task<IQueryable<RegionEntity>> UpdateRegionStateAsync(Guid id, string name)
    {
        var regions = await (await GetQueryableAsync()).Where(x => x.State.StateId == id).ToListAsync();
        regions.ForEach(x => x.State.StateName = name);
        await UpdateManyAsync(regions);
        return regions.AsQueryable();
    }

    public async Task<IQueryable<RegionEntity>> UpdateRegionCityAsync(Guid id, string name)
    {
        var regions = await (await GetQueryableAsync()).Where(x => x.City.CityId == id).ToListAsync();
        regions.ForEach(x => x.City.CityName = name);
        await UpdateManyAsync(regions);
        return regions.AsQueryable();
    }
}
