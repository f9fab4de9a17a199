/*
 * Tests the manager for price-list rows, each pairing one main price list with one service. A row
 * holds a price, a deposit and a reference price next to copies of the list and service details.
 * Row builds an unsaved row whose reference price equals its price; the manager methods add,
 * update, bulk-replace, reprice and delete rows. Most operations also publish a local event and an
 * audit event of type MainPriceListServiceActionDoneEto, which Audits filters by action. Fresh
 * reads through GetInNewScope so that checks see stored data.
 */
using Melteria.Masterdata.Args.MainPriceListService;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs.MainPriceListService;
using Melteria.Masterdata.MainPriceListService;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class MainPriceListServiceTests : MasterdataTestBase
{
    /// <summary>
    /// These are only ids; the lists and services appear as copies inside each row.
    /// </summary>
    private static readonly Guid ListA = Guid.NewGuid(), ListB = Guid.NewGuid(), Xray = Guid.NewGuid(), Lab = Guid.NewGuid();

    private IMainPriceListServiceManager Manager => GetRequiredService<IMainPriceListServiceManager>();

    private IMainPriceListServiceManager Fresh => GetInNewScope<IMainPriceListServiceManager>();

    /// <summary>
    /// The code "S" plus the price gives rows different codes, and the service name is "X-ray" for
    /// Xray and "Lab" for any other id.
    /// </summary>
    private static MainPriceListServiceEntity Row(Guid list, Guid service, decimal price, decimal deposit = 0, Guid? id = null)
        => MainPriceListServiceEntity.Create(new CreateMainPriceListServiceArgs
        {
            Id = id ?? Guid.NewGuid(), ServicePrice = price, Deposit = deposit, ServiceReferencePrice = price,
            MainPriceList = new CreateMainPriceListValueObjectArgs { Id = list, Code = "L", Name = "List", ActiveStatus = true },
            Service = new CreateServiceValueObjectArgs
            {
                Id = service, Code = "S" + price, Name = service == Xray ? "X-ray" : "Lab", HISCode = "H1",
                ServiceType = ServiceTypeEnum.Exam, Taxable = true, ServiceGroupId = Guid.Empty, ServiceGroupName = "Imaging"
            }
        });

    private async Task<List<MainPriceListServiceEntity>> RowsOfAsync(Guid list)
        => (await Fresh.GetQueryableByMainPriceListIdAsync(new MainPriceListServiceCreateFilteredQueryArgs { MainPriceListId = list })).Value.ToList();

    private IEnumerable<MainPriceListServiceActionDoneEto> Audits(MainPriceListLogActionEnum action)
        => Events.Of<MainPriceListServiceActionDoneEto>().Where(e => e.Action == action);

    [Fact]
    public async Task Create_get_and_query_rows_and_a_second_row_of_a_service_fails_410()
    {
        var row = (await Manager.CreateAsync(Row(ListA, Xray, 100, 10))).Value;
        await Manager.CreateAsync(Row(ListB, Xray, 50));

        // A list holds a service only once: ListB's X-ray row did not block ListA's first one, but
        // this second ListA row fails with the service name in the message.
        var duplicate = await Manager.CreateAsync(Row(ListA, Xray, 70));

        Assert.Equal("Main Price List with service 'X-ray' already exists", duplicate.Errors[0].Message);
        var read = (await Fresh.GetAsync(row.Id)).Value;
        Assert.Equal((100m, 10m, ListA, "List", "X-ray", ServiceTypeEnum.Exam, "Imaging"),
            (read.ServicePrice, read.Deposit, read.MainPriceList.Id, read.MainPriceList.Name, read.Service.Name, read.Service.ServiceType, read.Service.ServiceGroupName));
        Assert.Equal(row.Id, Assert.Single(await RowsOfAsync(ListA)).Id);
        Assert.Equal(2, (await Fresh.GetQueryableAsync()).Value.Count());
        Assert.Equal("Service added", Audits(MainPriceListLogActionEnum.ServiceAdded).First().ActionDescription);
        // Only the two successful creates published added events, in call order.
        Assert.Equal([ListA, ListB], Events.Of<MainPriceListServiceAddedLocalEto>().Select(e => e.MainPriceListId));
    }

    [Fact]
    public async Task Create_many_skips_stored_rows_and_fails_428_when_empty_and_429_when_all_stored()
    {
        await Manager.CreateAsync(Row(ListA, Xray, 100));

        Assert.Equal("Main Price List Services: the list is empty", (await Manager.CreateManyAsync([])).Errors[0].Message);
        // If every entry is already stored the call fails as a whole, with a different message
        // from the empty-list case.
        Assert.Equal("Main Price List Services: every entry already exists", (await Manager.CreateManyAsync([Row(ListA, Xray, 1)])).Errors[0].Message);
        // With mixed input, the stored Xray entry is skipped and only Lab is inserted and
        // returned.
        var result = await Manager.CreateManyAsync([Row(ListA, Xray, 1), Row(ListA, Lab, 30)]);

        Assert.Equal(Lab, Assert.Single(result.Value).Service.Id);
        // Xray keeps its price of 100, so the skipped entry's price of 1 is never written.
        Assert.Equal([100m, 30m], (await RowsOfAsync(ListA)).Select(r => r.ServicePrice).OrderDescending());
        // There are two added audits, from the first create and the Lab row; the failed calls add
        // none.
        Assert.Equal(2, Audits(MainPriceListLogActionEnum.ServiceAdded).Count());
        Assert.Equal(Lab, Events.Of<MainPriceListServiceAddedLocalEto>().Last().ServiceId);
    }

    [Fact]
    public async Task Update_audits_each_change_with_its_old_and_new_value()
    {
        var row = (await Manager.CreateAsync(Row(ListA, Xray, 100, 10))).Value;

        // The arguments are price, deposit and reference price; a deposit of 60 over a price of 50
        // is rejected.
        Assert.Equal("The deposit cannot be greater than the price", (await Manager.UpdateAsync(row.Id, 50, 60, 0)).Errors[0].Message);
        await Manager.UpdateAsync(row.Id, 120, 20, 90);

        var read = (await Fresh.GetAsync(row.Id)).Value;
        Assert.Equal((120m, 20m, 90m), (read.ServicePrice, read.Deposit, read.ServiceReferencePrice));
        var price = Assert.Single(Audits(MainPriceListLogActionEnum.PriceChanged));
        var deposit = Assert.Single(Audits(MainPriceListLogActionEnum.DepositChanged));
        var reference = Assert.Single(Audits(MainPriceListLogActionEnum.ReferencePriceChanged));
        Assert.Equal((100m, 120m), (price.ServiceOldPrice, price.ServiceUpdatedPrice));
        // Each change gets its own audit, and each audit holds the values from before the update:
        // the deposit audit still shows the old price 100.
        Assert.Equal((100m, 10m, 20m), (deposit.ServiceOldPrice, deposit.ServiceOldDeposit, deposit.ServiceUpdatedDeposit));
        // Likewise, the reference audit shows the old deposit 10, not the new 20.
        Assert.Equal((10m, 100m, 90m), (reference.ServiceOldDeposit, reference.ServiceOldReferencePrice, reference.ServiceUpdatedReferencePrice));
        var updated = Assert.Single(Events.Of<MainPriceListServiceUpdatedLocalEto>());
        Assert.Equal((120m, 20m, 90m), (updated.ServicePrice, updated.Deposit, updated.ReferencePrice));
    }

    [Fact]
    public async Task Update_many_replaces_the_rows_of_one_list()
    {
        var kept = (await Manager.CreateAsync(Row(ListA, Xray, 100))).Value;
        await Manager.CreateAsync(Row(ListA, Lab, 30));
        await Manager.CreateAsync(Row(ListB, Lab, 40));

        // The replacement holds only the Xray row with the kept id, so ListA's Lab row is removed
        // and the Xray row becomes 110; ListB is untouched.
        Assert.True((await Manager.UpdateManyMainPriceServicesAsync(ListA, [Row(ListA, Xray, 110, id: kept.Id)])).IsSuccess);

        var row = Assert.Single(await RowsOfAsync(ListA));
        Assert.Equal((kept.Id, 110m), (row.Id, row.ServicePrice));
        Assert.Equal(40m, Assert.Single(await RowsOfAsync(ListB)).ServicePrice);
        Assert.Single(Audits(MainPriceListLogActionEnum.ServicesUploaded));
        Assert.Equal(ListA, Assert.Single(Events.Of<MainPriceListServicesUploadedLocalEto>()).MainPriceListId);
    }

    [Fact]
    public async Task Raise_and_discount_rewrite_the_prices_of_one_list_and_fail_422_without_rows()
    {
        await Manager.CreateAsync(Row(ListA, Xray, 200, 50));
        await Manager.CreateAsync(Row(ListB, Xray, 200));

        // A 10 percent raise on 200 gives 220.
        Assert.True((await Manager.RaiseMainPriceListServicesPriceAsync(ListA, 10)).IsSuccess);
        Assert.Equal(220m, Assert.Single(await RowsOfAsync(ListA)).ServicePrice);
        Assert.True((await Manager.DiscountMainPriceListServicesPriceAsync(ListA, 10)).IsSuccess);

        var row = Assert.Single(await RowsOfAsync(ListA));
        // The discount works on the raised price: 220 less 10 percent is 198, not 200 again; the
        // deposit of 50 and the reference of 200 stay as they were.
        Assert.Equal((198m, 50m, 200m), (row.ServicePrice, row.Deposit, row.ServiceReferencePrice));
        Assert.Equal(200m, Assert.Single(await RowsOfAsync(ListB)).ServicePrice);
        Assert.Equal(198m, (await Manager.GetAsync(row.Id)).Value.ServicePrice);
        Assert.Equal(10m, Assert.Single(Events.Of<MainPriceListRaiseAppliedLocalEto>()).RaisePercentage);
        Assert.Equal(10m, Assert.Single(Events.Of<MainPriceListDiscountAppliedLocalEto>()).DiscountPercentage);
        Assert.Equal(10m, Assert.Single(Audits(MainPriceListLogActionEnum.DiscountApplied)).DiscountPersentage);
        // A list id with no rows fails instead of succeeding with nothing changed.
        Assert.Equal("There are no price list services to apply the Raise to",
            (await Manager.RaiseMainPriceListServicesPriceAsync(Guid.NewGuid(), 10)).Errors[0].Message);
        Assert.True((await Manager.DiscountMainPriceListServicesPriceAsync(Guid.NewGuid(), 10)).IsFailed);
    }

    [Fact]
    public async Task A_service_update_rewrites_its_copy_in_every_list()
    {
        await Manager.CreateAsync(Row(ListA, Xray, 100));
        await Manager.CreateAsync(Row(ListB, Xray, 50));
        await Manager.CreateAsync(Row(ListB, Lab, 30));

        // Only the service copy changes, matched by service id in every list.
        var result = await Manager.UpdateMainPriceListsServiceAsync(new UpdateServiceValueObjectArgs
        {
            Id = Xray, Code = "XR", Name = "X-ray chest", HISCode = "H2", ServiceType = ServiceTypeEnum.Service, Refundable = true
        });

        Assert.True(result.IsSuccess);
        var rows = (await Fresh.GetQueryableAsync()).Value.ToList();
        Assert.All(rows.Where(r => r.Service.Id == Xray), r => Assert.Equal(("XR", "X-ray chest", "H2", true), (r.Service.Code, r.Service.Name, r.Service.HISCode, r.Service.Refundable)));
        Assert.Equal(2, rows.Count(r => r.Service.Name == "X-ray chest"));
        // The Lab row, a different service in ListB, keeps its name.
        Assert.Equal("Lab", rows.Single(r => r.Service.Id == Lab).Service.Name);
    }

    [Fact]
    public async Task Delete_removes_a_row_and_a_missing_id_fails_411()
    {
        var row = (await Manager.CreateAsync(Row(ListA, Xray, 100))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(row.Id)).IsSuccess);

        Assert.Equal($"Main Price List Service {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        // GetAsync throws for the deleted row instead of returning a failed result.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Fresh.GetAsync(row.Id));
        Assert.Equal(Xray, Assert.Single(Audits(MainPriceListLogActionEnum.ServiceRemoved)).ServiceId);
        var removed = Assert.Single(Events.Of<MainPriceListServiceRemovedLocalEto>());
        // The removal event carries both the list id and the service id.
        Assert.Equal((ListA, Xray), (removed.MainPriceListId, removed.ServiceId));
    }

    [Fact]
    public async Task Deleting_a_service_removes_it_from_every_list_with_each_rows_audit()
    {
        await Manager.CreateAsync(Row(ListA, Xray, 100));
        await Manager.CreateAsync(Row(ListB, Xray, 50));
        await Manager.CreateAsync(Row(ListB, Lab, 30));

        Assert.True((await Manager.DeleteMainPriceListsServiceAsync(Xray)).IsSuccess);

        Assert.Equal(Lab, Assert.Single((await Fresh.GetQueryableAsync()).Value).Service.Id);
        var audits = Audits(MainPriceListLogActionEnum.ServiceRemoved).OrderBy(a => a.ServiceOldPrice).ToList();
        // There is one removal audit per deleted row, each with that row's list and old price;
        // sorting by old price puts ListB's 50 first.
        Assert.Equal([(ListB, 50m), (ListA, 100m)], audits.Select(a => (a.MainPriceListId, a.ServiceOldPrice ?? 0)));
        Assert.All(audits, a => Assert.Equal((Xray, "X-ray", "H1"), (a.ServiceId, a.ServiceName, a.ServiceHISCode)));
        Assert.Equal(2, Events.Of<MainPriceListServiceRemovedLocalEto>().Count(e => e.ServiceId == Xray));
        // Once the rows are removed, adding Xray to ListA succeeds, so the uniqueness check no
        // longer sees the removed row.
        Assert.True((await Manager.CreateAsync(Row(ListA, Xray, 100))).IsSuccess);
    }
}
