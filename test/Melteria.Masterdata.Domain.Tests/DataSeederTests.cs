/*
 * Runs the registered data seeder against the test database and checks what it leaves behind,
 * using repository counts and reads. SeedAsync and CountAsync each resolve their service with
 * GetInNewScope, so every seed run and every count goes through a separately resolved service
 * rather than one kept on the test. The first test pins the exact rows of a single run. The second
 * runs the seeder twice and expects the same totals, so seeding must detect existing rows instead
 * of inserting them again.
 */
using Melteria.Masterdata.AdditionalInfoType;
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.EnumEntity;
using Melteria.Masterdata.ModalityGroup;
using Melteria.Masterdata.Provider;
using Volo.Abp.Data;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class DataSeederTests : MasterdataTestBase
{
    /// <summary>
    /// An empty DataSeedContext is passed, so the seeder runs with no extra context properties set.
    /// </summary>
    private Task SeedAsync() => GetInNewScope<IDataSeeder>().SeedAsync(new DataSeedContext());

    private async Task<long> CountAsync<T>() where T : class, Volo.Abp.Domain.Entities.IEntity
        => await GetInNewScope<IRepository<T>>().GetCountAsync();

    [Fact]
    public async Task The_first_run_fills_lookups_types_groups_the_default_branch_and_the_referring_physician()
    {
        await SeedAsync();

        // The order of this array matches the expected counts on the next line: four
        // obligatoriness values, then two, two, three, two and two.
        long[] counts = [await CountAsync<ObligatorinessEnumEntity>(), await CountAsync<ServicePriceTypeEnumEntity>(),
            await CountAsync<ServiceTypeEnumEntity>(), await CountAsync<PriorityEnumEntity>(),
            await CountAsync<ReportStatusEnumEntity>(), await CountAsync<GenderEnumEntity>()];
        Assert.Equal([4, 2, 2, 3, 2, 2], counts);
        // Obligatoriness keys are bytes, so the lookup id 2 goes through the byte-keyed
        // repository; the seeder must give that key the name "Mandatory".
        Assert.Equal("Mandatory", (await GetInNewScope<IRepository<ObligatorinessEnumEntity, byte>>().GetAsync(2)).Name);
        var types = (await GetInNewScope<IRepository<AdditionalInfoTypeEntity>>().GetQueryableAsync()).ToList();
        Assert.Equal(7, types.Count);
        // Exactly one of the seven info types carries a validation regex, here eleven digits and
        // nothing else.
        Assert.Equal("^[0-9]{11}$", Assert.Single(types, t => t.ValidationRegex != null).ValidationRegex);
        Assert.Equal(["CT", "PT", "US", "XRAY"], (await GetInNewScope<IRepository<ModalityGroupEntity>>().GetQueryableAsync()).Select(g => g.Name).OrderBy(n => n).ToList());
        var branch = Assert.Single(await GetInNewScope<IRepository<BranchEntity>>().GetQueryableAsync());
        // The default branch gets one local and one real router address, both the loopback
        // address.
        Assert.Equal(("Default001", "127.0.0.1", "127.0.0.1"), (branch.Code, branch.PacsRouterLocalIPs.Single().PacsRouterLocalIP, branch.PacsRouterRealIPs.Single().PacsRouterRealIP));
        var provider = Assert.Single(await GetInNewScope<IRepository<ProviderEntity>>().GetQueryableAsync());
        // ReferringPhysician is read with GetProperty as an extra property on the provider, and it
        // must be true.
        Assert.Equal(("Referring Physician", true), (provider.Name, provider.GetProperty("ReferringPhysician")));
    }

    [Fact]
    public async Task A_second_run_adds_nothing()
    {
        await SeedAsync();
        // Counts after the second run equal those after the first, so a rerun adds no duplicate
        // lookups, types, groups, branch or provider.
        await SeedAsync();

        Assert.Equal(4, await CountAsync<ObligatorinessEnumEntity>());
        Assert.Equal(7, await CountAsync<AdditionalInfoTypeEntity>());
        Assert.Equal(4, await CountAsync<ModalityGroupEntity>());
        Assert.Equal(1, await CountAsync<BranchEntity>());
        Assert.Equal(1, await CountAsync<ProviderEntity>());
    }
}
