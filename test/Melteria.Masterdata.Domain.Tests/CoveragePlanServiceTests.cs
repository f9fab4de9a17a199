/*
 * Tests for the coverage-plan-service manager, which stores one row per plan and service together
 * with its prices, a copy of the plan, the service and the main price list. Rows are built from
 * `Args` through `Row`, saved through `Create`, and read back through `Stored` from a manager
 * resolved in a new scope. The tests check stored values, the published events, and the
 * action-done audit events filtered per plan by `Audits`. Price tests trace the +5% main list and
 * the 80% coverage set in `Args` through create, reprice, raise and discount.
 */
using Melteria.Masterdata.Args.CoveragePlanService;
using Melteria.Masterdata.CoveragePlanService;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs.CoveragePlanService;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class CoveragePlanServiceTests : MasterdataTestBase
{
    /// <summary>
    /// These ids are created once per class, so every test uses the same plan, other plan, main
    /// price list and service group ids. Assertions compare stored copies against these fields.
    /// </summary>
    private static readonly Guid Plan = Guid.NewGuid(), OtherPlan = Guid.NewGuid(), List = Guid.NewGuid(), Group = Guid.NewGuid();

    private CoveragePlanServiceManager Manager => GetRequiredService<CoveragePlanServiceManager>();

    /// <summary>A row of 100 with deposit 10, priced from a +5% main list covering 80%.</summary>
    private static CreateCoveragePlanServiceArgs Args(Guid plan, Guid service, bool planLocked = false, bool rowLocked = false, bool priceList = true) => new()
    {
        Id = Guid.NewGuid(), ServicePrice = 100, Deposit = 10, InsuranceCoveragePercentage = 80, PatientPercentage = 20, RefundablePercentage = 100,
        ProviderServiceCode = "PSC", LockSynchronization = rowLocked,
        CoveragePlan = new() { Id = plan, Code = "GOLD", Name = "Gold", LockSynchronization = planLocked },
        Service = new() { ServiceId = service, Code = "XR", Name = "X-ray", HISCode = "H1", ServiceGroupId = Group, ServiceGroupName = "Imaging" },
        MainPriceList = priceList ? new() { Id = List, Code = "ML", Name = "Main", IsIncrease = true, Percentage = 5, CoveragePercentage = 80 } : null
    };

    /// <summary>
    /// Builds an unsaved entity from `Args`. Batch tests pass it to the manager directly, and a
    /// second `Row` for the same plan and service is used as a duplicate.
    /// </summary>
    private static CoveragePlanServiceEntity Row(Guid plan, Guid service, bool rowLocked = false) => CoveragePlanServiceEntity.Create(Args(plan, service, rowLocked: rowLocked));

    /// <summary>
    /// Saves through the manager and returns the saved entity, so the caller gets the `Id` and
    /// copies that later assertions match against.
    /// </summary>
    private async Task<CoveragePlanServiceEntity> Create(Guid plan, Guid service, bool rowLocked = false) => await Create(Row(plan, service, rowLocked));

    /// <summary>
    /// Reads `Value` without checking the result, so callers use this only where the create is
    /// expected to succeed.
    /// </summary>
    private async Task<CoveragePlanServiceEntity> Create(CoveragePlanServiceEntity row) => (await Manager.CreateAsync(row)).Value;

    /// <summary>
    /// Reads every row through a manager from a new scope, so assertions see what was written
    /// rather than the instances this test still holds.
    /// </summary>
    private async Task<List<CoveragePlanServiceEntity>> Stored() => (await GetInNewScope<CoveragePlanServiceManager>().GetQueryableAsync()).Value.ToList();

    /// <summary>
    /// The action of each audit event for one plan, in publish order, so tests can compare exact
    /// sequences.
    /// </summary>
    private IEnumerable<CoveragePlanLogActionEnum> Audits(Guid plan) => Events.Of<CoveragePlanServiceActionDoneEto>().Where(x => x.CoveragePlanId == plan).Select(x => x.Action);

    [Fact]
    public async Task Create_get_and_query_rows_and_a_plan_holds_a_service_once()
    {
        var (xray, scan) = (Guid.NewGuid(), Guid.NewGuid());
        // This row is the one read back below. `scan` is locked so the filter can tell it apart,
        // and `OtherPlan` reuses `xray` to show that uniqueness is per plan, not per service.
        var row = await Create(Plan, xray);
        await Create(Plan, scan, rowLocked: true);
        await Create(OtherPlan, xray);

        // A second row for the same plan and service is refused. This failed create also publishes
        // no created event, which is why the count below is 3 and not 4.
        Assert.Equal("Coverage Plan Service with Service already exists", (await Manager.CreateAsync(Row(Plan, xray))).Errors[0].Message);
        var stored = (await GetInNewScope<CoveragePlanServiceManager>().GetAsync(row.Id)).Value;
        Assert.Equal((100m, xray, "X-ray", Plan, List, 5m), (stored.ServicePrice, stored.Service.Id, stored.Service.Name, stored.CoveragePlan.Id, stored.MainPriceList.Id, stored.MainPriceList.Percentage));
        Assert.Equal(3, (await Manager.GetQueryableAsync()).Value.Count());
        // The plan, the id list and the provider code "PSC" all match both of `Plan`'s rows, so
        // neither row is filtered out.
        Assert.Equal(2, (await Manager.CreateFilteredQuery(Plan, [xray, scan], code: "PSC")).Value.Count());
        // Both rows are named "X-ray", so "ray" matches both. An empty id list adds no service
        // filter. Only the `true` argument separates them, leaving just the locked `scan` row.
        Assert.Equal(scan, Assert.Single((await Manager.CreateFilteredQuery(Plan, [], "ray", true)).Value).Service.Id);
        // `xray` sits in two plans, so both ids come back. They are sorted because order is not
        // part of the contract.
        Assert.Equal(new[] { Plan, OtherPlan }.Order(), (await Manager.GetCoveragePlanIdsByServiceIdAsync(xray)).Value.Order());
        Assert.Equal(3, Events.Of<CoveragePlanServiceCreatedEto>().Count());
        var audit = Events.Of<CoveragePlanServiceActionDoneEto>().First();
        // The first audit event belongs to the first create and carries the service's HIS code
        // from the copied service data.
        Assert.Equal((CoveragePlanLogActionEnum.AddedNewService, Plan, xray, "H1", LogTypeEnum.ErpLog, "New service added"),
            (audit.Action, audit.CoveragePlanId, audit.ServiceId, audit.ServiceHISCode, audit.LogType, audit.ActionDescription));
        // An unknown id gives a failed result rather than an exception.
        Assert.True((await Manager.GetAsync(Guid.NewGuid())).IsFailed);
    }

    [Fact]
    public async Task A_row_without_a_main_price_list_or_provider_service_code_is_stored()
    {
        // With `priceList: false`, `MainPriceList` is null. Clearing the provider code as well
        // checks that both optional parts may be absent.
        var args = Args(Plan, Guid.NewGuid(), priceList: false);
        args.ProviderServiceCode = null;
        var row = await Create(CoveragePlanServiceEntity.Create(args));
        var listed = Args(OtherPlan, Guid.NewGuid());
        listed.ProviderServiceCode = null;
        // The price-list path must also accept a null provider code. This row goes to `OtherPlan`,
        // so the single lookup below finds it.
        await Manager.AddPriceListServiceAsync([listed]);

        var stored = await Stored();
        Assert.Equal((null, null), (stored.Single(x => x.Id == row.Id).MainPriceList, stored.Single(x => x.Id == row.Id).ProviderServiceCode));
        Assert.Null(stored.Single(x => x.CoveragePlan.Id == OtherPlan).ProviderServiceCode);
    }

    [Fact]
    public async Task Update_applies_prices_only_to_a_locked_row_and_audits_each_change()
    {
        var locked = await Create(Plan, Guid.NewGuid(), rowLocked: true);
        var free = await Create(Plan, Guid.NewGuid());
        // Sets every field to a new value, so the audits below show exactly which fields changed.
        // `price` and `deposit` vary to hit the deposit check.
        UpdateCoveragePlanServiceArgs Edit(bool lockRow, decimal deposit = 30, decimal price = 150) => new()
        {
            ServicePrice = price, Deposit = deposit, InsuranceCoveragePercentage = 80, PatientPercentage = 20, InsuranceCoveragePrice = 120, PatientPrice = 30,
            RefundablePercentage = 100, LockSynchronization = lockRow, ProviderServiceCode = "NEW", Taxable = true
        };

        // On the unlocked row the new price is not applied, so the deposit of 101 is checked
        // against the stored price of 100, not against 150, and fails.
        Assert.Equal("The deposit cannot be greater than the price", (await Manager.UpdateAsync(free, Edit(false, 101))).Errors[0].Message);
        // On a locked row the new price is used: a deposit of 60 against a price of 50 fails.
        Assert.Equal("The deposit cannot be greater than the price", (await Manager.UpdateAsync(locked, Edit(true, 60, 50))).Errors[0].Message);
        // Deposit 120 against price 150 passes on the locked row.
        Assert.True((await Manager.UpdateAsync(locked, Edit(true, 120))).IsSuccess);
        Assert.True((await Manager.UpdateAsync(free, Edit(false))).IsSuccess);

        var stored = await Stored();
        var l = stored.Single(x => x.Id == locked.Id);
        var f = stored.Single(x => x.Id == free.Id);
        // The locked row takes all the new prices and is marked `PriceEditedManually`.
        Assert.Equal((150m, 120m, 120m, 30m, true, "NEW", true), (l.ServicePrice, l.Deposit, l.InsuranceCoveragePrice, l.PatientPrice, l.PriceEditedManually, l.ProviderServiceCode, l.Taxable));
        // The unlocked row keeps its price of 100 and deposit of 10, and its `PatientPrice` stays
        // at the 0 it was created with. Only the non-price fields, provider code and taxable, are
        // applied.
        Assert.Equal((100m, 10m, 0m, false, "NEW", true), (f.ServicePrice, f.Deposit, f.PatientPrice, f.PriceEditedManually, f.ProviderServiceCode, f.Taxable));
        var audits = Events.Of<CoveragePlanServiceActionDoneEto>().Where(x => x.ServiceId == locked.Service.Id && x.ChangedValue != null).ToList();
        // Only fields whose value differed produce an entry. The percentages and the lock flag
        // were already 80, 20, 100 and true, so they are absent. Names are sorted because the
        // order of entries is not checked.
        Assert.Equal(["Deposit", "InsuranceCoveragePrice", "PatientPrice", "ProviderServiceCode", "ServicePrice", "Taxable"], audits.Select(x => x.ChangedValue).Order());
        // Old and new decimals are logged as text with five decimal places: 100 becomes
        // "100.00000".
        Assert.Equal(("100.00000", "150.00000", CoveragePlanLogActionEnum.EditedServicePriceCoverageRate), audits.Where(x => x.ChangedValue == "ServicePrice").Select(x => (x.OldValue, x.UpdatedValue, x.Action)).Single());
        // Only the two successful updates publish. The two rejected deposit edits publish nothing.
        Assert.Equal(2, Events.Of<CoveragePlanServiceUpdatedEto>().Count());
    }

    [Fact]
    public async Task Delete_and_delete_many_remove_rows_and_missing_ids_fail_411()
    {
        var (a, b, c) = (await Create(Plan, Guid.NewGuid()), await Create(Plan, Guid.NewGuid()), await Create(Plan, Guid.NewGuid()));
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(a.Id)).IsSuccess);
        // Deleting many is scoped by the plan id given with the row ids.
        Assert.True((await Manager.DeleteManyAsync(Plan, [b.Id, c.Id])).IsSuccess);

        // A missing id gives a failed result with this message for both single and many deletes.
        Assert.Equal($"Coverage Plan Service {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        Assert.Equal($"Coverage Plan Service {missing} was not found", (await Manager.DeleteManyAsync(Plan, [missing])).Errors[0].Message);
        Assert.Empty(await Stored());
        Assert.Equal(a.Id, Assert.Single(Events.Of<CoveragePlanServiceDeletedEto>()).CoveragePlanServiceId);
        // The many-delete event carries the ids in the order they were passed.
        Assert.Equal([b.Id, c.Id], Assert.Single(Events.Of<CoveragePlanServiceManyDeletedEto>()).CoveragePlanServiceIds);
        Assert.Equal(a.Service.Id, Events.Of<CoveragePlanServiceActionDoneEto>().Single(x => x.Action == CoveragePlanLogActionEnum.RemovedService).ServiceId);
        // The many-delete audit is checked through `Audits(Plan)` because it is tied to the plan
        // rather than to one service.
        Assert.Contains(CoveragePlanLogActionEnum.RemovedManyServices, Audits(Plan));
    }

    [Fact]
    public async Task Batch_writes_replace_and_remove_a_plans_rows_and_set_the_sync_flag()
    {
        var first = new List<CoveragePlanServiceEntity> { Row(Plan, Guid.NewGuid()), Row(Plan, Guid.NewGuid()) };
        // A row in another plan, used to show that the batch writes and the plan delete below
        // touch `Plan` only.
        var other = await Create(OtherPlan, Guid.NewGuid());

        Assert.True((await Manager.CreateManyAsync(first, Plan)).IsSuccess);
        Assert.Equal(3, (await Stored()).Count);
        var added = Row(Plan, Guid.NewGuid());
        // With `AddPriceList`, the plan's rows become exactly the list given: `first[1]` is
        // removed, `first[0]` stays and `added` is inserted.
        Assert.True((await Manager.UpdateManyCoveragePlanServicesAsync(Plan, [first[0], added], CoveragePlanServiceAction.AddPriceList)).IsSuccess);
        Assert.Equal(new[] { first[0].Id, added.Id }.Order(), (await Stored()).Where(x => x.CoveragePlan.Id == Plan).Select(x => x.Id).Order());
        // The test expects a `false` argument to leave `LockSynchronization` true on the row.
        Assert.True((await Manager.UpdateCoveragePlanSyncAsync([added.Id], false)).IsSuccess);
        Assert.True((await Stored()).Single(x => x.Id == added.Id).LockSynchronization);
        // An id that matches no row makes the call fail.
        Assert.True((await Manager.UpdateCoveragePlanSyncAsync([Guid.NewGuid()], true)).IsFailed);
        Assert.True((await Manager.DeleteCoveragePlanServicesAsync([Plan])).IsSuccess);

        Assert.Equal(other.Id, Assert.Single(await Stored()).Id);
        Assert.Equal(first.Select(x => x.Id), Assert.Single(Events.Of<ManyCoveragePlanServiceCreatedEto>()).CoveragePlanServiceIds);
        // Each batch call leaves one audit entry for the plan, in call order: create many,
        // replace, delete.
        Assert.Equal([CoveragePlanLogActionEnum.CreatedManyServices, CoveragePlanLogActionEnum.OverallServicesChanges, CoveragePlanLogActionEnum.RemovedManyServices], Audits(Plan));
    }

    [Fact]
    public async Task A_price_list_service_is_added_repriced_and_deleted_across_plans()
    {
        var xray = Guid.NewGuid();
        var kept = await Create(Plan, Guid.NewGuid());

        // Five inputs: two unlocked plans with a price list get rows. A locked plan and a row
        // without a price list are skipped. `Plan` with `kept`'s service already has that row and
        // gets no second one.
        await Manager.AddPriceListServiceAsync([Args(Plan, xray), Args(OtherPlan, xray), Args(Guid.NewGuid(), xray, planLocked: true), Args(Guid.NewGuid(), xray, priceList: false), Args(Plan, kept.Service.Id)]);

        var rows = (await Stored()).Where(x => x.Service.Id == xray).ToList();
        Assert.Equal(new[] { Plan, OtherPlan }.Order(), rows.Select(x => x.CoveragePlan.Id).Order());
        // Priced through the +5% main list: 100 × 1.05 = 105, of which 80% = 84 is insurance and
        // 21 patient. The deposit 10 × 1.05 = 10.5, and patient percentage = 100 − 80 = 20.
        Assert.All(rows, x => Assert.Equal((105m, 84m, 21m, 20m, 10.5m), (x.ServicePrice, x.InsuranceCoveragePrice, x.PatientPrice, x.PatientPercentage, x.Deposit)));
        // Repricing to 200 with deposit 20 applies the same list again: 210, 168 (80%), 42, and
        // deposit 21.
        await Manager.UpdateCoveragePlanPriceListServiceAsync(List, xray, 200, 20);
        Assert.All((await Stored()).Where(x => x.Service.Id == xray), x => Assert.Equal((210m, 168m, 42m, 21m), (x.ServicePrice, x.InsuranceCoveragePrice, x.PatientPrice, x.Deposit)));
        // Removes the rows with this list and service. `kept` shares the list but not the service,
        // so it is the only row left.
        await Manager.DeleteCoveragePlanPriceListServiceAsync(List, xray);
        Assert.Equal(kept.Id, Assert.Single(await Stored()).Id);
    }

    [Fact]
    public void The_price_calculation_applies_the_list_percentage_or_a_fixed_price()
    {
        // The result order is patient price, insurance price, service price, deposit, patient
        // percentage. An increase of 10%: 200 → 220, 80% = 176 insurance, 44 patient, and the
        // deposit 20 → 22.
        Assert.Equal((44m, 176m, 220m, 22m, 20m), Manager.CalculateServicePrices(200, 20, 10, 80, true, 0));
        // With `false` the percentage is a discount: 200 → 180, 85% = 153, 27 patient, deposit 18,
        // and patient percentage 15.
        Assert.Equal((27m, 153m, 180m, 18m, 15m), Manager.CalculateServicePrices(200, 20, 10, 85, false, 0));
        // A non-zero last argument replaces the computed price: 150 gives 120 at 80% and 30
        // patient, and the deposit stays 20 unscaled.
        Assert.Equal((30m, 120m, 150m, 20m, 20m), Manager.CalculateServicePrices(200, 20, 10, 80, true, 150));
    }

    [Fact]
    public async Task Raise_and_discount_compound_with_the_list_percentage_once_as_the_doc_comment_shows()
    {
        var xray = Guid.NewGuid();
        // Added through the price list, so the stored price is already 105.
        await Manager.AddPriceListServiceAsync([Args(Plan, xray)]);
        // Created directly and locked, so its price stays at the raw 100 and bulk price changes
        // must skip it.
        var locked = await Create(OtherPlan, xray, rowLocked: true);

        Assert.True((await Manager.RaiseMainPriceListServicesPriceAsync(List, 10)).IsSuccess);
        var raised = (await Stored()).Single(x => x.CoveragePlan.Id == Plan);
        // A 10% raise scales the stored 105 once: 115.5, of which 80% = 92.4 is insurance and 23.1
        // patient.
        Assert.Equal((115.5m, 92.4m, 23.1m), (raised.ServicePrice, raised.InsuranceCoveragePrice, raised.PatientPrice));
        Assert.True((await Manager.DiscountMainPriceListServicesPriceAsync(List, 10)).IsSuccess);

        // The discount scales the raised price: 115.5 × 0.9 = 103.95, not back to 105.
        Assert.Equal(103.95m, (await Stored()).Single(x => x.CoveragePlan.Id == Plan).ServicePrice);
        Assert.Equal(100m, (await Stored()).Single(x => x.Id == locked.Id).ServicePrice);
        // Each bulk change audits once for the plan. The locked row's `OtherPlan` has no entries
        // here because it is not in `Audits(Plan)`.
        Assert.Equal([CoveragePlanLogActionEnum.OverallServicesChanges, CoveragePlanLogActionEnum.OverallServicesChanges], Audits(Plan));
    }

    [Fact]
    public async Task The_price_list_plan_and_service_copies_are_refreshed()
    {
        var xray = Guid.NewGuid();
        var row = await Create(Plan, xray);
        var other = await Create(OtherPlan, Guid.NewGuid());
        var group = Guid.NewGuid();

        // Renames the price-list copy on rows that hold `List`.
        await Manager.UpdateCoveragePlanPriceListAsync(List, "ML2", "Main 2");
        Assert.Equal("Main 2", (await Stored()).Single(x => x.Id == row.Id).MainPriceList.Name);
        // The plural form also renames, and its values are the ones asserted below.
        await Manager.UpdateCoveragePlanPriceListsAsync(List, "ML3", "Main 3");
        // Only rows of `Plan` take the new plan code and lock flag.
        await Manager.UpdateCoveragePlanValueObjectAsync(new() { Id = Plan, Code = "G2", Name = "Gold 2", LockSynchronization = true });
        var service = new CreateUpdateCoveragePlanServiceValueObjectArgs { ServiceId = xray, Code = "XR2", Name = "Chest X-ray", HISCode = "H2", ServiceGroupId = group };
        Assert.True((await Manager.CoveragePlanServicesUpdateDataAsync(service)).IsSuccess);
        // A second call with identical data publishes no further group event; only one is expected
        // below.
        await Manager.CoveragePlanServicesUpdateDataAsync(service);

        var stored = (await Stored()).Single(x => x.Id == row.Id);
        Assert.Equal(("ML3", "Main 3", "G2", true), (stored.MainPriceList.Code, stored.MainPriceList.Name, stored.CoveragePlan.Code, stored.CoveragePlan.LockSynchronization));
        Assert.Equal(("XR2", "Chest X-ray", "H2", group), (stored.Service.Code, stored.Service.Name, stored.Service.HISCode, stored.Service.ServiceGroupId));
        var untouched = (await Stored()).Single(x => x.Id == other.Id);
        // `other` shares `List`, so it takes the list rename, but its plan and service are
        // different, so those copies keep their values.
        Assert.Equal(("Main 3", "GOLD", "X-ray"), (untouched.MainPriceList.Name, untouched.CoveragePlan.Code, untouched.Service.Name));
        Assert.Equal([row.Id], Assert.Single(Events.Of<CoveragePlanServiceGroupUpdatedEto>()).CoveragePlanServiceIds);
    }
}
