/*
 * Rewrites the country name copied onto states when a country is renamed, saving them through
 * UpdateManyAsync.
 */
using Melteria.Masterdata.State;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreStateRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, StateEntity, Guid>(dbContext), IStateRepository
{
    /// <summary>Rewrites the country name copied onto every state of that country.</summary>
    public async Task UpdateStateCountryAsync(Guid id, string name)
    {
        // States without a country copy fail this comparison, so every loaded state has a copy for
        // the next line.
        var states = await (await GetQueryableAsync()).Where(x => x.Country!.CountryId == id).ToListAsync();
        states.ForEach(x => x.Country!.CountryName = name);
        await UpdateManyAsync(states);
    }
}
