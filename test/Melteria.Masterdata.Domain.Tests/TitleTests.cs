/*
 * Tests the title manager and the per-tenant scoping of titles, then stores and reads back several
 * lookup entities that have no manager. Title checks read through GetInNewScope and the base
 * class's Events log, as in the other manager tests. The tenant test switches ICurrentTenant in
 * two disposable scopes, so each create and query runs under its own tenant id.
 */
using Melteria.Masterdata.CallCenter;
using Melteria.Masterdata.CancelReason;
using Melteria.Masterdata.DiscountReason;
using Melteria.Masterdata.EnumEntity;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.RefundReason;
using Melteria.Masterdata.Title;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.MultiTenancy;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class TitleTests : MasterdataTestBase
{
    private ITitleManager Manager => GetRequiredService<ITitleManager>();

    [Fact]
    public async Task Create_get_and_query_titles()
    {
        // The name is stored with its spaces, as the read-back shows.
        var created = await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), " Dr. "));
        await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Mr"));

        Assert.True(created.IsSuccess);
        Assert.Equal(" Dr. ", (await GetInNewScope<ITitleManager>().GetAsync(created.Value.Id)).Value.Name);
        // " dr" matches " Dr. " ignoring case, and not "Mr".
        Assert.Equal(" Dr. ", Assert.Single((await Manager.CreateFilteredQuery(" dr")).Value).Name);
        // A filter of only whitespace applies no filter, so both titles return even though "Mr"
        // has no space.
        Assert.Equal(2, (await Manager.CreateFilteredQuery(" ")).Value.Count());
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
        // Picks the event by name, since both creates publish one.
        Assert.Equal(created.Value.Id, Assert.Single(Events.Of<TitleCreatedLocalEto>(), e => e.TitleName == " Dr. ").TitleId);
    }

    [Fact]
    public async Task Create_with_a_taken_name_fails_410()
    {
        await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Mr"));

        var result = await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Mr"));

        Assert.True(result.IsFailed);
        Assert.Equal("Title with name 'Mr' already exists", result.Errors[0].Message);
        // The rejected create stored nothing, so one title remains.
        Assert.Single((await Manager.GetQueryableAsync()).Value);
    }

    [Fact]
    public async Task Update_patches_the_name_and_rejects_a_taken_one()
    {
        var title = (await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Mr"))).Value;
        await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Ms"));

        // A null name leaves the title unchanged and still succeeds.
        Assert.Equal("Mr", (await Manager.UpdateAsync(title, null!)).Value.Name);
        Assert.True((await Manager.UpdateAsync(title, "Ms")).IsFailed);
        await Manager.UpdateAsync(title, "Mrs");

        Assert.Equal("Mrs", (await GetInNewScope<ITitleManager>().GetAsync(title.Id)).Value.Name);
        // Last is used because the null-name update may also have published an event.
        Assert.Equal("Mrs", Events.Of<TitleUpdatedLocalEto>().Last().TitleName);
    }

    [Fact]
    public async Task Delete_hides_the_title_and_a_missing_id_fails_411()
    {
        var title = (await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Mr"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(title.Id)).IsSuccess);
        var result = await Manager.DeleteAsync(missing);

        Assert.Equal($"Title {missing} was not found", result.Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<ITitleManager>().GetAsync(title.Id));
        Assert.Equal(title.Id, Assert.Single(Events.Of<TitleDeletedLocalEto>()).TitleId);
    }

    [Fact]
    public async Task Titles_are_unique_per_tenant()
    {
        var currentTenant = GetRequiredService<ICurrentTenant>();
        var tenantA = Guid.NewGuid();
        // Change returns a scope that restores the previous tenant when disposed, so the first
        // "Mr" belongs to tenantA only.
        using (currentTenant.Change(tenantA))
        {
            Assert.True((await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Mr"))).IsSuccess);
        }
        using (currentTenant.Change(Guid.NewGuid()))
        {
            // The same name passes in another tenant, so the name check covers only the current
            // tenant.
            Assert.True((await Manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Mr"))).IsSuccess);
            Assert.All((await Manager.GetQueryableAsync()).Value, t => Assert.NotEqual(tenantA, t.TenantId));
            // Queries see only the current tenant's row, not tenantA's.
            Assert.Single((await Manager.GetQueryableAsync()).Value);
        }
    }

    [Fact]
    public async Task Lookups_without_managers_are_stored_and_read_back()
    {
        // These lookups have no manager, so they are inserted straight through their repositories.
        await GetRequiredService<IRepository<GenderEnumEntity>>().InsertAsync(GenderEnumEntity.Create(0, "Male"));
        await GetRequiredService<IRepository<CallReason, Guid>>().InsertAsync(new CallReason(Guid.NewGuid(), "Billing"));
        await GetRequiredService<IRepository<CancelReasonEntity, Guid>>().InsertAsync(CancelReasonEntity.Create(Guid.NewGuid(), "No show", true, false));
        await GetRequiredService<IRepository<DiscountReasonEntity, Guid>>().InsertAsync(DiscountReasonEntity.Create(Guid.NewGuid(), "Staff"));
        await GetRequiredService<IRepository<RefundReasonEntity, Guid>>().InsertAsync(RefundReasonEntity.Create(Guid.NewGuid(), "Duplicate"));

        // GenderEnumEntity uses a byte key, so it is read with the two-argument repository and key
        // 0.
        Assert.Equal("Male", (await GetInNewScope<IRepository<GenderEnumEntity, byte>>().GetAsync(0)).Name);
        Assert.Equal("Billing", Assert.Single(await GetInNewScope<IRepository<CallReason>>().GetQueryableAsync()).Text);
        // AvaliableInOrder reads back true from one of the two flags passed to Create.
        Assert.True(Assert.Single(await GetInNewScope<IRepository<CancelReasonEntity>>().GetQueryableAsync()).AvaliableInOrder);
        Assert.Equal(1, await GetInNewScope<IRepository<DiscountReasonEntity>>().GetCountAsync());
        Assert.Equal(1, await GetInNewScope<IRepository<RefundReasonEntity>>().GetCountAsync());
    }
}
