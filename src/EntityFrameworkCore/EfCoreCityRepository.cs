using Melteria.Masterdata.City;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreCityRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, CityEntity, Guid>(dbContext), ICityRepository
{
    /// <summary>Rewrites the country name copied onto every city of that country.</summary>
    public async Task UpdateCityCountryAsync(Guid id, string name)
    {
        var cities = await (await GetQueryableAsync()).Where(x => x.Country!.CountryId == id).ToListAsync();
        cities.ForEach(x => x.Country!.CountryName = name);
        await UpdateManyAsync(cities);
    }

    /// <summary>Rewrites the state name copied onto every city of that state.</summary>
    public async Task UpdateCityStateAsync(Guid id, string name)
    {
        var cities = await (await GetQueryableAsync()).Where(x => x.State!.StateId == id).ToListAsync();
        cities.ForEach(x => x.State!.StateName = name);
        await UpdateManyAsync(cities);
    }
}
