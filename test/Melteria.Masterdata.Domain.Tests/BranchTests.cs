/*
 * Tests the concrete BranchManager, reading stored state back through IBranchRepository in a new
 * scope. It covers create, code and name uniqueness, patch-style update, delete, working times,
 * regex-checked additional info, renames of providers and plans in default coverages, and user
 * renames in responsible personnel. Some manager calls change only the entity in memory without
 * saving, so several tests compare the instance they hold with the copy read back by ReadAsync.
 * The CreateAsync helper gives each branch one local IP, two real IPs, a map location and a
 * default coverage, and the update assertions start from those values.
 */
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.Branch;
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class BranchTests : MasterdataTestBase
{
    private BranchManager Manager => GetRequiredService<BranchManager>();

    /// <summary>
    /// Default provider and plan ids. The coverage tests give some branches different ids so that a
    /// rename leaves them alone.
    /// </summary>
    private static readonly Guid ProviderId = Guid.NewGuid(), PlanId = Guid.NewGuid();

    private static BranchDefaultCoverageArgs Coverage(Guid providerId, Guid planId) => new()
    {
        ProviderId = providerId, ProviderCode = "P1", ProviderName = "Provider",
        CoveragePlanId = planId, CoveragePlanCode = "CP1", CoveragePlanName = "Plan"
    };

    /// <summary>
    /// MapsLocation new(1, 2) is read back as latitude 1 and longitude 2.
    /// </summary>
    private async Task<BranchEntity> CreateAsync(string code, string name, bool isActive = true, BranchDefaultCoverageArgs? coverage = null)
        => (await Manager.CreateAsync(BranchEntity.Create(new CreateBranchArgs
        {
            Id = Guid.NewGuid(), Code = code, Name = name, IsActive = isActive, Address = "Main street",
            MapsLocation = new(1, 2), DefaultCoverage = coverage ?? Coverage(ProviderId, PlanId),
            PacsRouterLocalIP = ["10.0.0.1"], PacsRouterRealIP = ["1.2.3.4", "1.2.3.5"]
        }))).Value;

    /// <summary>
    /// Reads through the repository, not the manager, so the result reflects only what was saved.
    /// </summary>
    private Task<BranchEntity> ReadAsync(Guid id) => GetInNewScope<IBranchRepository>().GetAsync(id);

    [Fact]
    public async Task Create_get_and_query_branches()
    {
        var branch = await CreateAsync("B1", "North");
        await CreateAsync("B2", "South", isActive: false);

        var stored = (await GetInNewScope<BranchManager>().GetAsync(branch.Id)).Value;
        Assert.Equal(("B1", "North", "Main street", 2.0), (stored.Code, stored.Name, stored.Address, stored.MapsLocation!.Longitude));
        Assert.Equal("Plan", stored.DefaultCoverage!.CoveragePlanName);
        Assert.Equal("10.0.0.1", Assert.Single(stored.PacsRouterLocalIPs).PacsRouterLocalIP);
        Assert.Equal(["1.2.3.4", "1.2.3.5"], stored.PacsRouterRealIPs.Select(x => x.PacsRouterRealIP));
        // Each stored real-IP row carries its branch's code and id.
        Assert.All(stored.PacsRouterRealIPs, x => Assert.Equal(("B1", branch.Id), (x.BranchCode, x.BranchId)));
        // The inactive South branch is left out of GetQueryableAsync, yet the repository counts
        // both branches.
        Assert.Equal("North", Assert.Single((await Manager.GetQueryableAsync()).Value).Name);
        Assert.Equal(2, await GetInNewScope<IBranchRepository>().GetCountAsync());
        var created = Assert.Single(Events.Of<BranchCreatedLocalEto>(), e => e.BranchId == branch.Id);
        Assert.Equal(("B1", "North"), (created.BranchCode, created.BranchName));
    }

    [Fact]
    public async Task Create_checks_the_code_then_the_name_410()
    {
        await CreateAsync("B1", "North");

        // The code and the name are both taken here. Only the code error is returned, so the name
        // is not checked once the code fails.
        var both = await Manager.CreateAsync(BranchEntity.Create(new CreateBranchArgs { Id = Guid.NewGuid(), Code = "B1", Name = "North" }));
        var name = await Manager.CreateAsync(BranchEntity.Create(new CreateBranchArgs { Id = Guid.NewGuid(), Code = "B2", Name = "North" }));

        Assert.Equal("Branch with code 'B1' already exists", Assert.Single(both.Errors).Message);
        Assert.Equal("Branch with name 'North' already exists", Assert.Single(name.Errors).Message);
        Assert.Equal(1, await GetInNewScope<IBranchRepository>().GetCountAsync());
        Assert.Single(Events.Of<BranchCreatedLocalEto>());
    }

    [Fact]
    public async Task Update_patches_scalars_overwrites_the_coverage_and_replaces_given_ip_lists()
    {
        var branch = await CreateAsync("B1", "North");
        await CreateAsync("B2", "South");

        // Only Code, IsActive and the local-IP list are given. Name, Address and location keep
        // their values. DefaultCoverage is overwritten with null. The local-IP list is replaced,
        // and its rows take the new code B9. The real-IP list is null and stays as it was.
        var result = await Manager.UpdateAsync(branch, new UpdateBranchArgs { Code = "B9", IsActive = false, PacsRouterLocalIP = ["10.0.0.9"] });

        Assert.True(result.IsSuccess);
        var stored = await ReadAsync(branch.Id);
        Assert.Equal(("B9", "North", "Main street", false), (stored.Code, stored.Name, stored.Address, stored.IsActive));
        Assert.Equal(1.0, stored.MapsLocation!.Latitude);
        Assert.Null(stored.DefaultCoverage);
        var ip = Assert.Single(stored.PacsRouterLocalIPs);
        Assert.Equal(("B9", "10.0.0.9"), (ip.BranchCode, ip.PacsRouterLocalIP));
        Assert.Equal(2, stored.PacsRouterRealIPs.Count);
        var updated = Assert.Single(Events.Of<BranchUpdatedLocalEto>());
        Assert.Equal((branch.Id, "B9", false), (updated.BranchId, updated.BranchCode, updated.Active));

        // Empty lists clear both IP collections, and passing a coverage sets it again.
        await Manager.UpdateAsync(branch, new UpdateBranchArgs { MapsLocation = new(5, 6), DefaultCoverage = Coverage(ProviderId, PlanId), PacsRouterLocalIP = [], PacsRouterRealIP = [] });

        stored = await ReadAsync(branch.Id);
        Assert.Equal((5.0, 6.0), (stored.MapsLocation!.Latitude, stored.MapsLocation.Longitude));
        Assert.Equal("Provider", stored.DefaultCoverage!.ProviderName);
        Assert.Empty(stored.PacsRouterLocalIPs);
        Assert.Empty(stored.PacsRouterRealIPs);
    }

    [Fact]
    public async Task Update_to_a_taken_code_or_name_fails_410_and_keeps_the_branch()
    {
        var branch = await CreateAsync("B1", "North");
        await CreateAsync("B2", "South");

        var code = await Manager.UpdateAsync(branch, new UpdateBranchArgs { Code = "B2", Name = "West" });
        // The first call fails on code B2, so the new name West is not applied either. The second
        // keeps the branch's own code and fails on name South.
        var name = await Manager.UpdateAsync(branch, new UpdateBranchArgs { Code = "B1", Name = "South" });

        Assert.Equal("Branch with code 'B2' already exists", Assert.Single(code.Errors).Message);
        Assert.Equal("Branch with name 'South' already exists", Assert.Single(name.Errors).Message);
        var stored = await ReadAsync(branch.Id);
        Assert.Equal(("B1", "North"), (stored.Code, stored.Name));
        // No update event is raised when an update fails.
        Assert.Empty(Events.Of<BranchUpdatedLocalEto>());
    }

    [Fact]
    public async Task Delete_hides_the_branch_and_a_missing_id_fails_411()
    {
        var branch = await CreateAsync("B1", "North");
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(branch.Id)).IsSuccess);
        var result = await Manager.DeleteAsync(missing);

        Assert.Equal($"Branch {missing} was not found", Assert.Single(result.Errors).Message);
        // After delete, the manager's GetAsync throws for that id.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<BranchManager>().GetAsync(branch.Id));
        Assert.Equal(branch.Id, Assert.Single(Events.Of<BranchDeletedLocalEto>()).BranchId);
    }

    [Fact]
    public async Task Working_times_are_replaced_and_saved_and_removed_in_memory()
    {
        var branch = await CreateAsync("B1", "North");
        var nine = TimeSpan.FromHours(9);
        var five = TimeSpan.FromHours(17);
        // Each tuple is day, start and end. Each call replaces the earlier slots, so after the
        // second call only day 3 is stored.
        await Manager.AddWorkingTimesAsync(branch, [(1, nine, five), (2, nine, five)]);

        await Manager.AddWorkingTimesAsync(branch, [(3, nine, five)]);

        var slot = Assert.Single((await ReadAsync(branch.Id)).WorkingTimes);
        Assert.Equal(((byte)3, nine, five, "B1"), (slot.Day, slot.Start, slot.End, slot.BranchCode));

        // This clears only the held entity's collection. The stored branch still has its slot
        // because nothing is saved.
        await Manager.RemoveWorkingTimesAsync(branch);

        Assert.Empty(branch.WorkingTimes);
        Assert.Single((await ReadAsync(branch.Id)).WorkingTimes);
    }

    /// <summary>
    /// The first value must match "^TX[0-9]+$". The second has no regex, so any value passes.
    /// </summary>
    private static AddAdditionalInfoToBranchArgs Info(BranchEntity branch, Guid typeId, string value) => new()
    {
        BranchId = branch.Id, BranchCode = branch.Code,
        AdditionalInfo =
        [
            new() { AdditionalInfoTypeId = typeId, AdditionalInfoTypeName = "Tax number", AdditionalInfoValue = value, ValidationRegex = "^TX[0-9]+$", Obligatoriness = ObligatorinessEnum.Mandatory },
            new() { AdditionalInfoTypeId = Guid.NewGuid(), AdditionalInfoTypeName = "Note", AdditionalInfoValue = "any", Obligatoriness = ObligatorinessEnum.Optional }
        ]
    };

    [Fact]
    public async Task Additional_info_is_checked_against_its_regex_ignoring_case_413()
    {
        var branch = await CreateAsync("B1", "North");
        var typeId = Guid.NewGuid();

        // "tx42" passes although the pattern has upper-case "TX", because the match ignores case.
        await Manager.AddAdditionalInfoAsync(branch, Info(branch, typeId, "tx42"));
        // A bad value throws UserFriendlyException instead of returning a failed result.
        var error = await Assert.ThrowsAsync<UserFriendlyException>(() => Manager.AddAdditionalInfoAsync(branch, Info(branch, typeId, "42")));

        Assert.Equal("ErrorCode:Masterdata:413", error.Code);
        Assert.Equal("The value given for Tax number does not match its format", error.Message);
        Assert.Equal(["tx42", "any"], branch.AdditionalInfo.Select(x => x.AdditionalInfoValue));
        // The rejected call leaves the two values from the first call, both on the entity and in
        // the store.
        Assert.Equal(["tx42", "any"], (await ReadAsync(branch.Id)).AdditionalInfo.Select(x => x.AdditionalInfoValue));

        // As with working times, removal changes the entity only, and the stored branch keeps both
        // values.
        await Manager.RemoveAdditionalInfoAsync(branch);

        Assert.Empty(branch.AdditionalInfo);
        Assert.Equal(2, (await ReadAsync(branch.Id)).AdditionalInfo.Count);
    }

    [Fact]
    public async Task Additional_info_update_rewrites_the_values_of_that_type_on_that_branch()
    {
        var branch = await CreateAsync("B1", "North");
        var other = await CreateAsync("B2", "South");
        var typeId = Guid.NewGuid();
        await Manager.AddAdditionalInfoAsync(branch, Info(branch, typeId, "TX1"));
        await Manager.AddAdditionalInfoAsync(other, Info(other, typeId, "TX2"));

        // The update is chosen by branch id and type id. It rewrites the type name, regex and
        // level but keeps the value TX1.
        await Manager.UpdateAdditionalInfoAsync(branch.Id, new UpdateAdditionalInfoValueObjectArgs
        {
            AdditionalInfoTypeId = typeId, AdditionalInfoTypeName = "VAT number", ValidationRegex = "^V", Obligatoriness = ObligatorinessEnum.Optional
        });

        var info = (await ReadAsync(branch.Id)).AdditionalInfo.ToList();
        Assert.Equal(("VAT number", "TX1", "^V", ObligatorinessEnum.Optional, "B1"),
            (info[0].AdditionalInfoTypeName, info[0].AdditionalInfoValue, info[0].ValidationRegex, info[0].Obligatoriness, info[0].BranchCode));
        // The Note value belongs to a different type, so it is untouched.
        Assert.Equal(("Note", ObligatorinessEnum.Optional), (info[1].AdditionalInfoTypeName, info[1].Obligatoriness));
        // The other branch holds the same type id but is not updated.
        Assert.Equal("Tax number", (await ReadAsync(other.Id)).AdditionalInfo.First().AdditionalInfoTypeName);
    }

    [Fact]
    public async Task Provider_and_plan_renames_are_rewritten_in_every_default_coverage()
    {
        var otherPlan = Guid.NewGuid();
        var first = await CreateAsync("B1", "North");
        // The first branch has both default ids. The second shares only the provider. The third
        // shares only the plan.
        var second = await CreateAsync("B2", "South", coverage: Coverage(ProviderId, otherPlan));
        var third = await CreateAsync("B3", "East", coverage: Coverage(Guid.NewGuid(), PlanId));

        Assert.True((await Manager.UpdateBranchDefaultCoverageProviderAsync(ProviderId, "P9", "Renamed provider")).IsSuccess);
        Assert.True((await Manager.UpdateBranchDefaultCoveragePlanAsync(PlanId, "CP9", "Renamed plan")).IsSuccess);

        var coverages = new List<BranchDefaultCoverageValueObject>();
        foreach (var branch in new[] { first, second, third })
        {
            coverages.Add((await ReadAsync(branch.Id)).DefaultCoverage!);
        }
        // The provider rename reaches the first two branches, and the plan rename reaches the
        // first and third.
        Assert.Equal(["P9", "P9", "P1"], coverages.Select(c => c.ProviderCode));
        Assert.Equal(["Renamed provider", "Renamed provider", "Provider"], coverages.Select(c => c.ProviderName));
        Assert.Equal(["CP9", "CP1", "CP9"], coverages.Select(c => c.CoveragePlanCode));
        Assert.Equal(["Renamed plan", "Plan", "Renamed plan"], coverages.Select(c => c.CoveragePlanName));
    }

    [Fact]
    public async Task A_user_rename_is_rewritten_in_the_responsible_personnel()
    {
        var userId = Guid.NewGuid();
        var repository = GetRequiredService<IBranchRepository>();
        var first = await CreateAsync("B1", "North");
        var second = await CreateAsync("B2", "South");
        // AddResponsiblePersonal changes the entities in memory, and UpdateManyAsync saves them.
        first.AddResponsiblePersonal([BranchLocalUserValueObject.Create(first.Id, "B1", userId, "ann"), BranchLocalUserValueObject.Create(first.Id, "B1", Guid.NewGuid(), "bob")]);
        second.AddResponsiblePersonal([BranchLocalUserValueObject.Create(second.Id, "B2", userId, "ann")]);
        await repository.UpdateManyAsync([first, second]);

        // Every entry with userId is renamed across both branches, and bob's entry is left as it
        // was.
        Assert.True((await GetInNewScope<BranchManager>().UpdateBranchLocalUserAsync(userId, "anna")).IsSuccess);

        Assert.Equal(["anna", "bob"], (await ReadAsync(first.Id)).ResponsiblePersonals.Select(x => x.UserName));
        Assert.Equal("anna", Assert.Single((await ReadAsync(second.Id)).ResponsiblePersonals).UserName);
        Assert.Equal(2, (await GetInNewScope<IBranchRepository>().GetQueryableWithNoTrackingAsync()).Count());
    }
}
