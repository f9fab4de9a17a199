/*
 * Tests the account-setting manager end to end through the container of MasterdataTestBase. Each
 * test creates settings with the Create helper and acts through IAccSettingManager. It then reads
 * the stored values back through a manager from GetInNewScope and checks the published local
 * events through Events.Of, in the order they were raised.
 */
using Melteria.Masterdata.AccSetting;
using Melteria.Masterdata.Args.AccSetting;
using Melteria.Masterdata.LocalEventArgs;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class AccSettingTests : MasterdataTestBase
{
    private IAccSettingManager Manager => GetRequiredService<IAccSettingManager>();

    /// <summary>
    /// The helper sets RevenueAccId to 200 and InPatientServiceAccId to 300 and takes CashAccId
    /// from cash, which defaults to 100. It leaves OutPatientServiceAccId unset, so the value reads
    /// back as null.
    /// </summary>
    private async Task<AccSettingEntity> Create(bool active, long? cash = 100) => (await Manager.CreateAsync(AccSettingEntity.Create(new CreateAccSettingArgs
    {
        Id = Guid.NewGuid(), IsActive = active, CashAccId = cash, RevenueAccId = 200, InPatientServiceAccId = 300
    }))).Value;

    [Fact]
    public async Task Create_get_and_query_active_settings()
    {
        var active = await Create(true);
        var inactive = await Create(false);

        var stored = (await GetInNewScope<IAccSettingManager>().GetAsync(inactive.Id)).Value;
        Assert.Equal((100L, 200L, 300L, (long?)null), (stored.CashAccId, stored.RevenueAccId, stored.InPatientServiceAccId, stored.OutPatientServiceAccId));
        // Of the two settings created, only the active one comes back from GetQueryableAsync and
        // from CreateFilteredQuery with empty args, the same result as an explicit IsActive =
        // true.
        Assert.Equal(active.Id, Assert.Single((await Manager.GetQueryableAsync()).Value).Id);
        Assert.Equal(active.Id, Assert.Single((await Manager.CreateFilteredQuery(new AccSettingCreateFilteredQueryArgs())).Value).Id);
        Assert.Equal(active.Id, Assert.Single((await Manager.CreateFilteredQuery(new AccSettingCreateFilteredQueryArgs { IsActive = true })).Value).Id);
        Assert.Equal([active.Id, inactive.Id], Events.Of<AccSettingCreatedLocalEto>().Select(e => e.AccSettingId));
    }

    [Fact]
    public async Task Update_patches_the_given_accounts_and_publishes()
    {
        var setting = await Create(true);

        // Only two accounts are given, so the read-back shows 200 changed to 201 and null changed
        // to 401. IsActive, CashAccId 100 and InPatientServiceAccId 300 keep their created values.
        await Manager.UpdateAsync(setting, new UpdateAccSettingArgs { RevenueAccId = 201, OutPatientServiceAccId = 401 });

        var stored = (await GetInNewScope<IAccSettingManager>().GetAsync(setting.Id)).Value;
        Assert.Equal((true, 100L, 201L, 300L, 401L),
            (stored.IsActive, stored.CashAccId, stored.RevenueAccId, stored.InPatientServiceAccId, stored.OutPatientServiceAccId));
        Assert.Equal(setting.Id, Assert.Single(Events.Of<AccSettingUpdatedLocalEto>()).AccSettingId);
    }

    [Fact]
    public async Task Delete_reaches_an_inactive_setting_and_a_missing_id_fails_411()
    {
        var setting = await Create(false);
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(setting.Id)).IsSuccess);
        // An unknown id gives a failed result carrying this message instead of throwing, while
        // GetAsync on the deleted id does throw.
        Assert.Equal($"AccSetting {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IAccSettingManager>().GetAsync(setting.Id));
        Assert.Equal(setting.Id, Assert.Single(Events.Of<AccSettingDeletedLocalEto>()).AccSettingId);
    }
}
