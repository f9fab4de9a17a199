/*
 * Tests the additional-info type manager: create and read back, filtering by owner code, name
 * uniqueness on create and on update, and delete. New makes a type Mandatory for all five owner
 * kinds unless a named argument lowers one, and it gives a validation regex only to the type named
 * "Mobile". The filtered-query test sets each type's levels so that the names expected for each
 * code show which obligatoriness field that code reads. Reads after writes go through a new scope.
 */
using Melteria.Masterdata.AdditionalInfoType;
using Melteria.Masterdata.Args.AdditionalInfoType;
using Melteria.Masterdata.Enums;
using Volo.Abp.Domain.Entities;
using Xunit;
using static Melteria.Masterdata.Enums.ObligatorinessEnum;

namespace Melteria.Masterdata.Tests;

public class AdditionalInfoTypeTests : MasterdataTestBase
{
    private IAdditionalInfoTypeManager Manager => GetRequiredService<IAdditionalInfoTypeManager>();

    private static AdditionalInfoTypeEntity New(string name, ObligatorinessEnum user = Mandatory, ObligatorinessEnum patient = Mandatory,
        ObligatorinessEnum branch = Mandatory, ObligatorinessEnum registeration = Mandatory, ObligatorinessEnum provider = Mandatory)
        => AdditionalInfoTypeEntity.Create(new CreateAdditionalInfoTypeArgs
        {
            Id = Guid.NewGuid(), Name = name, ValidationRegex = name == "Mobile" ? "^[0-9]{11}$" : null, UserObligatoriness = user,
            PatientObligatoriness = patient, BranchObligatoriness = branch, RegisterationObligatoriness = registeration, ProviderObligatoriness = provider
        });

    [Fact]
    public async Task Create_and_get_a_type()
    {
        var created = await Manager.CreateAsync(New("Mobile", branch: Optional));

        var stored = (await GetInNewScope<IAdditionalInfoTypeManager>().GetAsync(created.Value.Id)).Value;
        Assert.Equal(("Mobile", "^[0-9]{11}$", Optional, Mandatory), (stored.Name, stored.ValidationRegex, stored.BranchObligatoriness, stored.ProviderObligatoriness));
    }

    [Fact]
    public async Task Filtered_query_keeps_the_types_the_owner_code_uses()
    {
        // Mobile is NotUsed for patient and provider. Email is Conditional for user and NotUsed
        // for branch. Tel1 is NotUsed for user and registeration and Optional for provider.
        await Manager.CreateAsync(New("Mobile", patient: NotUsed, provider: NotUsed));
        await Manager.CreateAsync(New("Email", user: Conditional, branch: NotUsed));
        await Manager.CreateAsync(New("Tel1", user: NotUsed, registeration: NotUsed, provider: Optional));

        async Task<string[]> Names(string? code) => (await Manager.CreateFilteredQuery(new AdditionalInfoTypeCreateFilteredQueryArgs { EntityType = code }))
            .Value.Select(x => x.Name).OrderBy(x => x).ToArray();

        // A type is left out when the field for the code is NotUsed. For example, "U" drops Tel1
        // because its user level is NotUsed. "I" drops Mobile, which is NotUsed for provider.
        Assert.Equal(["Email", "Mobile"], await Names("U"));
        Assert.Equal(["Email", "Tel1"], await Names("P"));
        Assert.Equal(["Mobile", "Tel1"], await Names("B"));
        Assert.Equal(["Email", "Mobile"], await Names("R"));
        Assert.Equal(["Email", "Tel1"], await Names("I"));
        // For the unrecognised code "X", only Email is expected.
        Assert.Equal(["Email"], await Names("X"));
        // A whitespace code applies no filter.
        Assert.Equal(3, (await Names(" ")).Length);
    }

    [Fact]
    public async Task Names_are_unique_on_create_and_update_410()
    {
        var mobile = (await Manager.CreateAsync(New("Mobile"))).Value;
        await Manager.CreateAsync(New("Email"));

        Assert.Equal("AdditionalInfoType with name 'Email' already exists", (await Manager.CreateAsync(New("Email"))).Errors[0].Message);
        Assert.Equal("AdditionalInfoType with name 'Email' already exists",
            (await Manager.UpdateAsync(mobile, new UpdateAdditionalInfoTypeArgs { Name = "Email" })).Errors[0].Message);
        // Renaming a type to its own name passes, because the uniqueness check does not match the
        // type against itself.
        Assert.True((await Manager.UpdateAsync(mobile, new UpdateAdditionalInfoTypeArgs { Name = "Mobile", PatientObligatoriness = NotUsed })).IsSuccess);
        await Manager.UpdateAsync(mobile, new UpdateAdditionalInfoTypeArgs { Name = "Cell", ValidationRegex = "^[0-9]+$" });

        var stored = (await GetInNewScope<IAdditionalInfoTypeManager>().GetAsync(mobile.Id)).Value;
        // The last update gave only a name and a regex. The patient level set by the previous
        // update and the untouched user level both keep their values.
        Assert.Equal(("Cell", "^[0-9]+$", NotUsed, Mandatory), (stored.Name, stored.ValidationRegex, stored.PatientObligatoriness, stored.UserObligatoriness));
    }

    [Fact]
    public async Task Delete_removes_the_type()
    {
        var type = (await Manager.CreateAsync(New("Mobile"))).Value;

        await Manager.DeleteAsync(type.Id);

        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<IAdditionalInfoTypeManager>().GetAsync(type.Id));
    }
}
