/*
 * Tests for the cross-tenant provider manager: create, read, the active-only query, partial update
 * and delete, each checked against a read in a new scope and the local event it publishes. `New`
 * builds providers with an Arabic name derived from the English one.
 */
using Melteria.Masterdata.Args.CrossTenentProvider;
using Melteria.Masterdata.CrossTenentProvider;
using Melteria.Masterdata.LocalEventArgs;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class CrossTenentProviderTests : MasterdataTestBase
{
    private CrossTenentProviderManager Manager => GetRequiredService<CrossTenentProviderManager>();

    private static CrossTenentProviderEntity New(string name, bool active = true) => CrossTenentProviderEntity.Create(new CreateCrossTenentProviderArgs
    {
        Id = Guid.NewGuid(), IsActive = active, CrossTenantId = Guid.NewGuid(), NameArabic = name + " ar", NameEnglish = name
    });

    [Fact]
    public async Task Create_get_and_query_active_providers()
    {
        var created = (await Manager.CreateAsync(New("Lab"))).Value;
        var inactive = (await Manager.CreateAsync(New("Old", active: false))).Value;

        var stored = (await GetInNewScope<CrossTenentProviderManager>().GetAsync(inactive.Id)).Value;
        Assert.Equal(("Old", "Old ar", inactive.CrossTenantId), (stored.NameEnglish, stored.NameArabic, stored.CrossTenantId));
        // The query returns only active providers, so the inactive one is left out.
        Assert.Equal(created.Id, Assert.Single((await Manager.GetQueryableAsync()).Value).Id);
        Assert.Equal(["Lab", "Old"], Events.Of<CrossTenentProviderCreatedLocalEto>().Select(e => e.NameEnglish));
    }

    [Fact]
    public async Task Update_patches_the_given_fields_and_publishes()
    {
        var provider = (await Manager.CreateAsync(New("Lab"))).Value;
        var crossTenantId = provider.CrossTenantId;

        // Only the English name and the active flag are given. The Arabic name and cross-tenant id
        // keep their stored values.
        await Manager.UpdateAsync(provider, new UpdateCrossTenentProviderArgs { NameEnglish = "Lab 2", IsActive = false });

        var stored = (await GetInNewScope<CrossTenentProviderManager>().GetAsync(provider.Id)).Value;
        Assert.Equal(("Lab 2", "Lab ar", crossTenantId, false), (stored.NameEnglish, stored.NameArabic, stored.CrossTenantId, stored.IsActive));
        var updated = Assert.Single(Events.Of<CrossTenentProviderUpdatedLocalEto>());
        Assert.Equal((provider.Id, "Lab 2"), (updated.CrossTenentProviderId, updated.NameEnglish));
    }

    [Fact]
    public async Task Delete_removes_the_provider_and_a_missing_id_fails_411()
    {
        var provider = (await Manager.CreateAsync(New("Lab"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(provider.Id)).IsSuccess);
        // Delete of an unknown id returns a failed result rather than throwing.
        var result = await Manager.DeleteAsync(missing);

        Assert.Equal($"CrossTenentProvider {missing} was not found", result.Errors[0].Message);
        // Reading a deleted id through this manager throws `EntityNotFoundException` instead of
        // returning a failed result.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<CrossTenentProviderManager>().GetAsync(provider.Id));
        Assert.Equal(provider.Id, Assert.Single(Events.Of<CrossTenentProviderDeletedLocalEto>()).CrossTenentProviderId);
    }
}
