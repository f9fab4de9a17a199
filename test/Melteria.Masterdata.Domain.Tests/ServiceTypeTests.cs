/*
 * Tests the service type manager's create, read, query, update and delete paths, including its
 * uniqueness checks on code and name. Types are saved through the manager and read back through
 * GetInNewScope, so the checks see stored values. The base class's Events log shows that only
 * successful calls publish.
 */
using Melteria.Masterdata.Args.ServiceType;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.ServiceType;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ServiceTypeTests : MasterdataTestBase
{
    private ServiceTypeManager Manager => GetRequiredService<ServiceTypeManager>();

    /// <summary>
    /// A new Guid per call keeps ids distinct, so only code or name can clash.
    /// </summary>
    private static ServiceTypeEntity New(string code, string name, bool active = true) =>
        ServiceTypeEntity.Create(new CreateServiceTypeArgs { Id = Guid.NewGuid(), Code = code, Name = name, IsActive = active });

    [Fact]
    public async Task Create_get_and_query_service_types()
    {
        var exam = (await Manager.CreateAsync(New("E", "Exam"))).Value;
        await Manager.CreateAsync(New("P", "Procedure", active: false));

        var stored = (await GetInNewScope<ServiceTypeManager>().GetAsync(exam.Id)).Value;
        Assert.Equal(("E", "Exam", true), (stored.Code, stored.Name, stored.IsActive));
        // Procedure is inactive and is left out of GetQueryableAsync.
        Assert.Equal("Exam", Assert.Single((await Manager.GetQueryableAsync()).Value).Name);
        var created = Events.Of<ServiceTypeCreatedLocalEto>().Single(e => e.ServiceTypeId == exam.Id);
        Assert.Equal(("E", "Exam"), (created.ServiceTypeCode, created.ServiceTypeName));
    }

    [Fact]
    public async Task A_taken_code_or_name_fails_410_on_create_and_update()
    {
        await Manager.CreateAsync(New("E", "Exam"));
        var visit = (await Manager.CreateAsync(New("V", "Visit"))).Value;

        // A clash is checked against other types on both create and update. Each call changes one
        // field so only one message can apply.
        Assert.Equal("Service Type with code 'E' already exists", (await Manager.CreateAsync(New("E", "Other"))).Errors[0].Message);
        Assert.Equal("Service Type with name 'Exam' already exists", (await Manager.CreateAsync(New("X", "Exam"))).Errors[0].Message);
        Assert.Equal("Service Type with code 'E' already exists", (await Manager.UpdateAsync(visit, new UpdateServiceTypeArgs { Code = "E" })).Errors[0].Message);
        Assert.Equal("Service Type with name 'Exam' already exists", (await Manager.UpdateAsync(visit, new UpdateServiceTypeArgs { Name = "Exam" })).Errors[0].Message);
        // Both stored types are active, so the count of 2 shows none of the four rejected calls
        // added a row.
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
        // The rejected updates left visit's code as "V".
        Assert.Equal("V", (await GetInNewScope<ServiceTypeManager>().GetAsync(visit.Id)).Value.Code);
    }

    [Fact]
    public async Task Update_patches_only_the_given_values()
    {
        var visit = (await Manager.CreateAsync(New("V", "Visit"))).Value;

        // Name and IsActive are left unset and keep "Visit" and true. The event carries the new
        // code.
        Assert.True((await Manager.UpdateAsync(visit, new UpdateServiceTypeArgs { Code = "VI", SecondaryLanguageName = "Visite" })).IsSuccess);

        var stored = (await GetInNewScope<ServiceTypeManager>().GetAsync(visit.Id)).Value;
        Assert.Equal(("VI", "Visit", "Visite", true), (stored.Code, stored.Name, stored.SecondaryLanguageName, stored.IsActive));
        var updated = Assert.Single(Events.Of<ServiceTypeUpdatedLocalEto>());
        Assert.Equal((visit.Id, "VI"), (updated.ServiceTypeId, updated.ServiceTypeCode));
    }

    [Fact]
    public async Task Delete_removes_the_service_type_and_a_missing_id_fails_411()
    {
        var visit = (await Manager.CreateAsync(New("V", "Visit"))).Value;
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(visit.Id)).IsSuccess);

        // A missing id gives a failed result with this message, while GetAsync on the deleted id
        // throws.
        Assert.Equal($"Service Type {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<ServiceTypeManager>().GetAsync(visit.Id));
        Assert.Equal(visit.Id, Assert.Single(Events.Of<ServiceTypeDeletedLocalEto>()).ServiceTypeId);
    }
}
