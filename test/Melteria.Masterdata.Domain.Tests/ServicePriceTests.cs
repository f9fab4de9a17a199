/*
 * Tests the service price manager's create, read, update and delete paths. Each price is built
 * with the same cast type value and read back through GetInNewScope, so the checks see stored
 * values. Events from the base class's log show which calls published.
 */
using Melteria.Masterdata.Args.ServicePrice;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.ServicePrice;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ServicePriceTests : MasterdataTestBase
{
    private ServicePriceManager Manager => GetRequiredService<ServicePriceManager>();

    /// <summary>
    /// Each call gets a new Guid. The cast type is the same for every price, so prices differ only
    /// by amount and active flag.
    /// </summary>
    private static ServicePriceEntity New(decimal price, bool active = true) =>
        ServicePriceEntity.Create(new CreateServicePriceArgs { Id = Guid.NewGuid(), Price = price, Type = (ServicePriceTypeEnum)1, IsActive = active });

    [Fact]
    public async Task Create_get_and_query_service_prices()
    {
        var price = (await Manager.CreateAsync(New(120.50m))).Value;
        await Manager.CreateAsync(New(99m, active: false));

        var stored = (await GetInNewScope<ServicePriceManager>().GetAsync(price.Id)).Value;
        // CrossTenantId is not set on create and reads back as null.
        Assert.Equal((120.50m, (ServicePriceTypeEnum)1, null), (stored.Price, stored.Type, stored.CrossTenantId));
        // The inactive 99 price is left out of GetQueryableAsync, so only one row remains.
        Assert.Equal(price.Id, Assert.Single((await Manager.GetQueryableAsync()).Value).Id);
        Assert.Contains(Events.Of<ServicePriceCreatedLocalEto>(), e => e.ServicePriceId == price.Id);
    }

    [Fact]
    public async Task Update_patches_only_the_given_values()
    {
        var price = (await Manager.CreateAsync(New(120m))).Value;
        var tenant = Guid.NewGuid();

        Assert.True((await Manager.UpdateAsync(price, new UpdateServicePriceArgs { Price = 80m, CrossTenantId = tenant })).IsSuccess);

        var stored = (await GetInNewScope<ServicePriceManager>().GetAsync(price.Id)).Value;
        // Price and CrossTenantId change, while Type and IsActive, left unset, keep their created
        // values.
        Assert.Equal((80m, tenant, (ServicePriceTypeEnum)1, true), (stored.Price, stored.CrossTenantId, stored.Type, stored.IsActive));
        Assert.Equal(price.Id, Assert.Single(Events.Of<ServicePriceUpdatedLocalEto>()).ServicePriceId);
    }

    [Fact]
    public async Task Delete_removes_the_service_price_and_a_missing_id_fails_411()
    {
        var price = (await Manager.CreateAsync(New(120m))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(price.Id)).IsSuccess);

        // The not-found message for prices has no space in "ServicePrice", unlike the other
        // managers.
        Assert.Equal($"ServicePrice {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<ServicePriceManager>().GetAsync(price.Id));
        Assert.Equal(price.Id, Assert.Single(Events.Of<ServicePriceDeletedLocalEto>()).ServicePriceId);
    }
}
