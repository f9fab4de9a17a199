/*
 * Tests for the coverage-plan manager: creating, reading, filtering, updating, deleting and
 * toggling plans, and rewriting the copies of branches, currency, provider and price lists that
 * each plan holds. Plans are built by `New` with a shared provider, currency and price list.
 * `Stored` reads back through the repository in a new scope. Some tests call `CompleteUnitOfWork`
 * to flush pending changes before such a read. Assertions cover stored fields, each plan's own
 * change log, and the published events.
 */
using Melteria.Masterdata.Args.CoveragePlan;
using Melteria.Masterdata.Args.Shared;
using Melteria.Masterdata.CoveragePlan;
using Melteria.Masterdata.EntityFrameworkCore;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs.CoveragePlan;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class CoveragePlanTests : MasterdataTestBase
{
    /// <summary>
    /// Created once per class, so every plan that does not pass its own provider shares `Provider`,
    /// and all share `Currency` and `PriceList`. The bulk rename tests rely on that sharing.
    /// </summary>
    private static readonly Guid Provider = Guid.NewGuid(), Currency = Guid.NewGuid(), PriceList = Guid.NewGuid();

    private ICoveragePlanManager Manager => GetRequiredService<ICoveragePlanManager>();

    /// <summary>
    /// The service-group percentage has more decimals than are stored, so the read-back test can
    /// show the rounding.
    /// </summary>
    private static CreateCoveragePlanPriceListValueObjectArgs PriceListArgs(decimal percentage = 10) => new()
    {
        PriceListId = PriceList, PriceListCode = "PL", PriceListName = "Main list", Percentage = percentage, CoveragePercentage = 80,
        ServiceGroups = [new() { ServiceGroupId = Guid.NewGuid(), IsIncrease = true, Percentage = 5.123456m }]
    };

    /// <summary>
    /// `limit` sets the per-request limit, with the monthly limit at 5× and the yearly at 20×. A
    /// plan built with `limit: 1000` therefore has 1000, 5000 and 20000, which the read-back update
    /// test repeats unchanged.
    /// </summary>
    private static CoveragePlanEntity New(string code, Guid? provider = null, bool inherit = false, string? name = null, bool complementary = false, decimal limit = 0) =>
        CoveragePlanEntity.Create(new CreateCoveragePlanArgs
        {
            Id = Guid.NewGuid(), Code = code, Name = name ?? code + " plan", ComplementaryCoveragePlan = complementary ? PriceListArgs() : null, Active = true, Priority = Priority.High, MaximumServicesNumber = 5,
            MaximumCoverageLimitPerRequest = limit, MaximumCoverageLimitPatientPerMonth = 5 * limit, MaximumCoverageLimitPatientPerYear = 20 * limit,
            InheritProviderRequiredDocument = inherit, ParentCoveragePlan = PriceListArgs(),
            Currency = new ValueObjectArgs { Id = Currency, Code = "EUR", Name = "Euro" },
            Provider = new ValueObjectArgs { Id = provider ?? Provider, Code = "P", Name = "Provider" }
        });

    /// <summary>
    /// Unwraps `Value` directly, so callers use this only where creation is expected to succeed.
    /// </summary>
    private async Task<CoveragePlanEntity> Create(string code, Guid? provider = null, bool inherit = false)
        => (await Manager.CreateAsync(New(code, provider, inherit))).Value;

    /// <summary>What the host's unit of work does when the request ends.</summary>
    private Task CompleteUnitOfWork() => GetRequiredService<MasterdataDbContext>().SaveChangesAsync();

    /// <summary>
    /// Loads through the repository in a new scope, so logs, documents and branches come from what
    /// was written rather than from the tracked instance.
    /// </summary>
    private Task<CoveragePlanEntity> Stored(Guid id) => GetInNewScope<ICoveragePlanRepository>().GetAsync(id);

    [Fact]
    public async Task Create_get_query_and_read_the_log_of_plans()
    {
        var gold = await Create("GOLD");
        var other = Guid.NewGuid();
        var silver = await Create("SILVER", other);
        // Flushes pending changes before the reads in a new scope below.
        await CompleteUnitOfWork();

        var stored = (await GetInNewScope<ICoveragePlanManager>().GetAsync(gold.Id)).Value;
        Assert.Equal(("GOLD plan", Priority.High, "EUR", Provider), (stored.Name, stored.Priority, stored.Currency.Code, stored.InsuranceProvider.InsuranceProviderId));
        // The stored group percentage 5.123456 comes back as 5.12346, rounded to five decimal
        // places.
        Assert.Equal(("Main list", 5.12346m), (stored.ParentCoveragePlan!.PriceListName, Assert.Single(stored.ParentCoveragePlan.ServiceGroups).Percentage));
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
        // The name filter "SIL" matches only SILVER, and both plans are active.
        Assert.Equal(silver.Id, Assert.Single((await Manager.CreateFilteredQuery(new CoveragePlanCreateFilteredQueryArgs { Name = "SIL", Active = true })).Value).Id);
        Assert.Equal(gold.Id, Assert.Single((await Manager.CreateFilteredQuery(new CoveragePlanCreateFilteredQueryArgs { InsuranceProviderId = Provider })).Value).Id);
        // An unknown plan id adds nothing. Provider ids are sorted because order is not part of
        // the contract.
        Assert.Equal(new[] { Provider, other }.Order(), (await Manager.GetProviderIdsByCoveragePlanIdAsync([gold.Id, silver.Id, Guid.NewGuid()])).Value.Order());
        // A fresh plan has exactly one log entry, written on create.
        var log = Assert.Single((await GetInNewScope<ICoveragePlanManager>().GetCoveragePlanLogListByCoveragePlanIdAsync(gold.Id)).Value);
        Assert.Equal((CoveragePlanLogActionEnum.Create, LogTypeEnum.lock_synchronization, "Coverage plan created", "GOLD"), (log.Action, log.LogType, log.ActionDescription, log.CoveragePlanCode));
        Assert.Equal([gold.Id, silver.Id], Events.Of<CoveragePlanCreatedEto>().Select(e => e.CoveragePlanId));
        // An unknown id gives an unsuccessful result rather than an exception.
        Assert.False((await Manager.GetAsync(Guid.NewGuid())).IsSuccess);
    }

    [Fact]
    public async Task Create_and_update_with_a_taken_code_or_name_fail_410()
    {
        var gold = await Create("GOLD");
        await Create("SILVER");

        // On create, the code is checked first, then the name, each with its own message.
        Assert.Equal("Coverage Plan with code 'GOLD' already exists", (await Manager.CreateAsync(New("GOLD"))).Errors[0].Message);
        Assert.Equal("Coverage Plan with name 'GOLD plan' already exists", (await Manager.CreateAsync(New("BRONZE", name: "GOLD plan"))).Errors[0].Message);
        // An update that takes another plan's code or name is refused with the same wording.
        Assert.Equal("Coverage Plan with code 'SILVER' already exists", (await Manager.UpdateAsync(gold, new UpdateCoveragePlanArgs { Code = "SILVER" })).Errors[0].Message);
        Assert.Equal("Coverage Plan with name 'SILVER plan' already exists", (await Manager.UpdateAsync(gold, new UpdateCoveragePlanArgs { Name = "SILVER plan" })).Errors[0].Message);
        // None of the four refused writes added a plan.
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
    }

    [Fact]
    public async Task Update_applies_the_arguments_and_logs_one_entry_per_changed_field()
    {
        var gold = await Create("GOLD");
        var args = new UpdateCoveragePlanArgs
        {
            Code = "GOLD", Name = "Gold Plus", Active = true, IsDefault = false, NotificationSkipped = false, LockSynchronization = false,
            MaximumServicesNumber = 7, MaximumRequestLimitPerPatient = 0, MaximumCoverageLimitPerRequest = 0,
            MaximumCoverageLimitPatientPerMonth = 0, MaximumCoverageLimitPatientPerYear = 0, SendDicom = true,
            ParentCoveragePlan = PriceListArgs(15), Currency = new ValueObjectArgs { Id = Currency, Code = "EUR", Name = "Euro" }
        };

        // Code, currency and the limits match the created plan, while name, service count,
        // price-list percentage and `SendDicom` differ. `ComplementaryCoveragePlan` is left unset.
        Assert.True((await Manager.UpdateAsync(gold, args)).IsSuccess);

        var stored = await Stored(gold.Id);
        // The complementary plan is null because the args left it unset.
        Assert.Equal(("Gold Plus", 7, true, 15m, null), (stored.Name, stored.MaximumServicesNumber, stored.SendDicom, stored.ParentCoveragePlan!.Percentage, stored.ComplementaryCoveragePlan));
        // Sorted by enum value, so the three expected actions are compared in a fixed order.
        var logs = stored.CoveragePlanLogs.Where(x => x.Action != CoveragePlanLogActionEnum.Create).OrderBy(x => x.Action).ToList();
        // Three entries: one for the name, one for the service count 5 → 7, and one for the
        // price-list percentage 10 → 15. The `SendDicom` change adds no entry.
        Assert.Equal([CoveragePlanLogActionEnum.SetNameInReceipt, CoveragePlanLogActionEnum.SetMaximumNumberOfSelectedServices, CoveragePlanLogActionEnum.SelectCoveragePlanPatientPercentage], logs.Select(x => x.Action));
        // The entry holds the field name, the old and new values as text, and a fixed description.
        Assert.Equal(("MaximumServicesNumber", "5", "7", "Maximum number of selected services set"), (logs[1].ChangedValue, logs[1].OldValue, logs[1].UpdatedValue, logs[1].ActionDescription));
        Assert.Equal(gold.Id, Assert.Single(Events.Of<CoveragePlanUpdatedEto>()).CoveragePlanId);
    }

    [Fact]
    public async Task An_update_of_a_plan_read_back_from_the_database_logs_only_what_changed()
    {
        // Created with limits 1000, 5000 and 20000, so the first update below can repeat them
        // unchanged.
        var gold = New("GOLD", limit: 1000);
        await Manager.CreateAsync(gold);
        await CompleteUnitOfWork();
        // The plan is loaded in a new scope, as a request would get it, so the update runs against
        // a read-back entity.
        var manager = GetInNewScope<ICoveragePlanManager>();
        var stored = (await manager.GetAsync(gold.Id)).Value;

        // Every field repeats the stored value except the name, so only a name entry is expected.
        Assert.True((await manager.UpdateAsync(stored, new UpdateCoveragePlanArgs
        {
            Code = "GOLD", Name = "Gold Plus", Active = true, IsDefault = false, NotificationSkipped = false, LockSynchronization = false,
            MaximumServicesNumber = 5, MaximumRequestLimitPerPatient = 0, MaximumCoverageLimitPerRequest = 1000,
            MaximumCoverageLimitPatientPerMonth = 5000, MaximumCoverageLimitPatientPerYear = 20000, ParentCoveragePlan = PriceListArgs(),
            Currency = new ValueObjectArgs { Id = Currency, Code = "EUR", Name = "Euro" }
        })).IsSuccess);
        // This call passes only a name and the same price list. The expected log shows one more
        // name entry and nothing else.
        Assert.True((await manager.UpdateAsync(stored, new UpdateCoveragePlanArgs { Name = "Gold Max", ParentCoveragePlan = PriceListArgs() })).IsSuccess);

        Assert.Equal([CoveragePlanLogActionEnum.Create, CoveragePlanLogActionEnum.SetNameInReceipt, CoveragePlanLogActionEnum.SetNameInReceipt], (await Stored(gold.Id)).CoveragePlanLogs.Select(x => x.Action).Order());
    }

    [Fact]
    public async Task Delete_and_delete_many_remove_plans_and_missing_ids_fail_411()
    {
        var (gold, silver, bronze) = (await Create("GOLD"), await Create("SILVER"), await Create("BRONZE"));
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(gold.Id)).IsSuccess);
        // Deleting many publishes a single event for all the ids.
        Assert.True((await Manager.DeleteManyAsync([silver.Id, bronze.Id])).IsSuccess);

        // A missing id fails with this message for both single and many deletes.
        Assert.Equal($"Coverage Plan {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        Assert.Equal($"Coverage Plan {missing} was not found", (await Manager.DeleteManyAsync([missing])).Errors[0].Message);
        Assert.Empty((await GetInNewScope<ICoveragePlanManager>().GetQueryableAsync()).Value);
        Assert.Equal(gold.Id, Assert.Single(Events.Of<CoveragePlanDeletedEto>()).CoveragePlanId);
        // The many-delete event keeps the ids in the order passed.
        Assert.Equal([silver.Id, bronze.Id], Assert.Single(Events.Of<CoveragePlanManyDeletedEto>()).CoveragePlanIds);
    }

    [Fact]
    public async Task Toggle_activation_logs_and_publishes_only_a_change()
    {
        var gold = await Create("GOLD");

        var toggled = await Manager.ToggleCoveragePlanActivationAsync(gold.Id, false);
        // Asking again for the same state changes nothing, so the single log entry and single
        // event below come from the first call only.
        await Manager.ToggleCoveragePlanActivationAsync(gold.Id, false);
        await CompleteUnitOfWork();

        Assert.False(toggled.Value.Active);
        var stored = await Stored(gold.Id);
        Assert.False(stored.Active);
        Assert.Equal("Coverage plan deactivated", Assert.Single(stored.CoveragePlanLogs, x => x.Action == CoveragePlanLogActionEnum.InActiveCoveragePlan).ActionDescription);
        Assert.False(Assert.Single(Events.Of<CoveragePlanActivationUpdatedEto>()).Active);
        // An unknown id fails.
        Assert.True((await Manager.ToggleCoveragePlanActivationAsync(Guid.NewGuid(), true)).IsFailed);
    }

    [Fact]
    public async Task Branch_currency_provider_and_price_list_copies_are_rewritten()
    {
        var branch = Guid.NewGuid();
        // `complementary: true` gives the plan a second copy of the same price list, so the rename
        // below must reach both copies.
        var gold = (await Manager.CreateAsync(New("GOLD", complementary: true))).Value;
        var other = await Create("OTHER", Guid.NewGuid());
        // Adds two branches on the entity itself; the flush below persists them.
        Manager.AddCoveragePlanBranchesList(gold, [CoveragePlanBranchValueObject.Create(branch, "B1", "Branch", true), CoveragePlanBranchValueObject.Create(Guid.NewGuid(), "B9", "Far", true)]);
        await CompleteUnitOfWork();

        // The last argument is null and the branch stays active, as checked below. Only the branch
        // with this id is rewritten; "B9" keeps its code.
        await Manager.UpdateCoveragePlanBranchValueObject(branch, "B2", "Branch two", null);
        await Manager.UpdateCoveragePlanCurrencyAsync(Currency, "USD", "Dollar");
        await Manager.UpdateCoveragePlanInsuranceProviderAsync(Provider, "P2", "Insurer");
        await Manager.UpdateCoveragePlanPriceListsAsync(PriceList, "PL2", "Renamed list");

        var stored = await Stored(gold.Id);
        Assert.Equal(("B2", "Branch two", true), stored.Branches.Where(x => x.BranchId == branch).Select(x => (x.BranchCode, x.BranchName, x.Active)).Single());
        Assert.Equal("B9", Assert.Single(stored.Branches, x => x.BranchId != branch).BranchCode);
        // The branch rewrite ends the plan's log with a `TransferControl` entry.
        Assert.Equal(CoveragePlanLogActionEnum.TransferControl, stored.CoveragePlanLogs.Last().Action);
        Assert.Equal(("USD", "Dollar", "P2", "Insurer"), (stored.Currency.Code, stored.Currency.Name, stored.InsuranceProvider.InsuranceProviderCode, stored.InsuranceProvider.InsuranceProviderName));
        Assert.Equal(("PL2", "Renamed list", "Renamed list"), (stored.ParentCoveragePlan!.PriceListCode, stored.ParentCoveragePlan.PriceListName, stored.ComplementaryCoveragePlan!.PriceListName));
        // `other` has its own provider, so its provider copy keeps "P". It shares `PriceList`, so
        // the list rename reaches it.
        Assert.Equal(("P", "Renamed list"), ((await Stored(other.Id)).InsuranceProvider.InsuranceProviderCode, (await Stored(other.Id)).ParentCoveragePlan!.PriceListName));
    }

    [Fact]
    public async Task A_providers_documents_and_suspend_flags_reach_the_plans_that_inherit_them()
    {
        var inheriting = await Create("GOLD", inherit: true);
        var own = await Create("SILVER");
        var otherProvider = await Create("BRONZE", Guid.NewGuid(), inherit: true);
        var document = Guid.NewGuid();
        // Only the job-order and delivery suspend flags are set, so `SuspendReportingProcess` is
        // expected to stay false. The second document has no required flag or document id.
        var args = new CoveragePlanDocumentsArgs
        {
            Documents = [new() { Text = "ID card", Required = true, Document = document }, new() { Text = "Referral", Description = "From GP" }],
            SuspendJobOrder = true, SuspendDeliveryProcess = true
        };

        // The documents are addressed by provider id and reach only that provider's plans that
        // inherit provider documents.
        Assert.True((await Manager.UpdateCoveragePlanDocumentsAsync(Provider, args)).IsSuccess);

        var stored = await Stored(inheriting.Id);
        Assert.Equal((true, false, true), (stored.SuspendJobOrder, stored.SuspendReportingProcess, stored.SuspendDeliveryProcess));
        // Each copied document gets the receiving plan's id, and the unset fields come through as
        // false and null.
        Assert.Equal([("ID card", true, document, inheriting.Id), ("Referral", false, (Guid?)null, inheriting.Id)],
            stored.Documents.OrderBy(x => x.Text).Select(x => (x.Text, x.Required, x.Document, x.CoveragePlanId)));
        // A plan of the same provider that does not inherit gets neither documents nor flags.
        Assert.True((await Stored(own.Id)).Documents.Count == 0 && !(await Stored(own.Id)).SuspendJobOrder);
        // A plan that inherits but belongs to another provider gets nothing either.
        Assert.Empty((await Stored(otherProvider.Id)).Documents);
    }
}
