/*
 * Tests the request type manager: create and read back, filtered queries by handler type and
 * handler id, updates that rebuild the handler list, and delete with a missing id. Entities come
 * from RequestTypeHandlerEntity.Create over the Args helper. Each read after a write goes through
 * a new scope so it sees stored data.
 */
using Melteria.Masterdata.Args.RequestHandlers;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.RequestPortal;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class RequestPortalTests : MasterdataTestBase
{
    private IRequestTypeManager Manager => GetRequiredService<IRequestTypeManager>();

    /// <summary>
    /// Two distinct handler type values that let the filter tests tell records apart.
    /// </summary>
    private static readonly RequestHandlerTypeEnum Doctor = (RequestHandlerTypeEnum)1, Nurse = (RequestHandlerTypeEnum)2;

    /// <summary>
    /// Each call gets a fresh id and branch, and each handler becomes an item named "H" plus its
    /// id, which the read-back test compares.
    /// </summary>
    private static CreateUpdateRequestTypeHandlerArgs Args(string name, RequestHandlerTypeEnum type, params Guid[] handlers) => new()
    {
        Id = Guid.NewGuid(), Name = name, RequestHandlerType = type, BranchId = Guid.NewGuid(), RequestType = (RequestTypeEnum)1,
        RequestHandlerValueObjectArgs = handlers.Select(h => new RequestHandlerValueObjectArgs { HandlerId = h, HandlerName = "H" + h }).ToList()
    };

    [Fact]
    public async Task Create_saves_at_once_and_get_reads_it_back()
    {
        var handler = Guid.NewGuid();
        var created = (await Manager.CreateAsync(RequestTypeHandlerEntity.Create(Args("Refund", Doctor, handler)))).Value;

        var stored = (await GetInNewScope<IRequestTypeManager>().GetAsync(created.Id)).Value;
        Assert.Equal(("Refund", Doctor, created.BranchId), (stored.Name, stored.RequestHandlerType, stored.BranchId));
        var item = Assert.Single(stored.requestHandlerValueObject);
        // The stored item carries the owning request type's id, which the args never supplied.
        Assert.Equal((created.Id, handler, "H" + handler), (item.RequestTypeId, item.HandlerId, item.HandlerName));
        Assert.True((await Manager.GetAsync(Guid.NewGuid())).IsFailed);
    }

    [Fact]
    public async Task Filtered_query_takes_the_handler_type_and_a_handler_from_the_list()
    {
        Guid a = Guid.NewGuid(), b = Guid.NewGuid();
        var first = (await Manager.CreateAsync(RequestTypeHandlerEntity.Create(Args("Refund", Doctor, a, b)))).Value;
        var second = (await Manager.CreateAsync(RequestTypeHandlerEntity.Create(Args("Discount", Doctor, b)))).Value;
        await Manager.CreateAsync(RequestTypeHandlerEntity.Create(Args("Cancel", Nurse, a)));

        async Task<string[]> Names(RequestTypeCreateFilteredQueryArgs args) => (await Manager.CreateFilteredQuery(args)).Value.Select(x => x.Name).OrderBy(x => x).ToArray();

        // HandlerId narrows to records whose handler list contains it: a is in Refund's list but
        // not Discount's, and the type filter keeps Cancel out.
        Assert.Equal(["Discount", "Refund"], await Names(new() { RequestHandlerType = Doctor }));
        Assert.Equal(["Refund"], await Names(new() { RequestHandlerType = Doctor, HandlerId = a }));
        Assert.Equal(["Cancel"], await Names(new() { RequestHandlerType = Nurse, HandlerId = a }));
    }

    [Fact]
    public async Task Update_sets_name_and_type_and_rebuilds_the_handler_list()
    {
        var entity = (await Manager.CreateAsync(RequestTypeHandlerEntity.Create(Args("Refund", Doctor, Guid.NewGuid(), Guid.NewGuid())))).Value;
        var handler = Guid.NewGuid();

        // The two original handlers are replaced by the single new one rather than merged with it.
        await Manager.Update(entity, Args("Refunds", Nurse, handler));

        var stored = (await GetInNewScope<IRequestTypeManager>().GetAsync(entity.Id)).Value;
        Assert.Equal(("Refunds", Nurse), (stored.Name, stored.RequestHandlerType));
        var item = Assert.Single(stored.requestHandlerValueObject);
        Assert.Equal((entity.Id, handler), (item.RequestTypeId, item.HandlerId));

        // Args with no handler list leave the stored list null rather than empty.
        await Manager.Update(entity, new CreateUpdateRequestTypeHandlerArgs { Name = "Refunds", RequestHandlerType = Nurse });
        Assert.Null((await GetInNewScope<IRequestTypeManager>().GetAsync(entity.Id)).Value.requestHandlerValueObject);
    }

    [Fact]
    public async Task Delete_removes_it_and_a_missing_id_fails_411()
    {
        var entity = (await Manager.CreateAsync(RequestTypeHandlerEntity.Create(Args("Refund", Doctor)))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(entity.Id)).IsSuccess);
        // Deleting an unknown id returns a failure message. The GetAsync that follows returns a
        // failed result, whereas the room and category managers throw.
        Assert.Equal($"Request  {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        Assert.True((await GetInNewScope<IRequestTypeManager>().GetAsync(entity.Id)).IsFailed);
    }
}
