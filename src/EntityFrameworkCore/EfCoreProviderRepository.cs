using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.Provider;
using Melteria.Masterdata.Provider;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreProviderRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, ProviderEntity, Guid>(dbContext), IProviderRepository
{
    /// <summary>
    /// Rewrites the type name, regex and obligatoriness of the provider's copies of this additional-info type.
    /// </summary>
    public async Task UpdateProviderAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args)
    {
        var provider = await GetAsync(id);
        provider.AddProviderAdditionalInfoList(provider.AdditionalInfo
            .Select(x => x.AdditionalInfoTypeId != args.AdditionalInfoTypeId ? x : ProviderAdditionalInfoValueObject.Create(
                x.ProviderId, x.ProviderCode, x.AdditionalInfoTypeId, args.AdditionalInfoTypeName,
                x.AdditionalInfoValue, args.ValidationRegex, args.Obligatoriness))
            .ToList());
        await UpdateAsync(provider);
    }

    /// <summary>
    /// Rewrites the region, city, state and country names of every provider whose address is in the region.
    /// </summary>
    public async Task UpdateProviderAddressAsync(UpdateProviderAdressArgs args)
    {
        var providers = await DbContext.Set<ProviderEntity>().Where(x => x.Address.RegionId == args.RegionId).ToListAsync();
        foreach (var provider in providers)
        {
            provider.Address = ProviderAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName);
        }
        await UpdateManyAsync(providers);
    }
}
