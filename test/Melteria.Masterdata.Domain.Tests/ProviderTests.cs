/*
 * Covers the provider manager: creation with its validation rules, field-by-field change logs on
 * update, soft delete, activation toggles, and rewriting address and additional-info copies across
 * stored providers. It also covers loading documents, extra inputs and branch portal data. Tests
 * create through the CreateAsync helper, which stops on the manager's error messages, then reread
 * through a new scope and the stored log list. Logs are compared as ordered sequences, so the
 * order in which the manager appends them is part of what is checked.
 */
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.Provider;
using Melteria.Masterdata.EntityFrameworkCore;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Provider;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.Data;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ProviderTests : MasterdataTestBase
{
    /// <summary>
    /// Static, so every test in the class shares this region; the address test relies on first and
    /// second sharing it while elsewhere gets its own.
    /// </summary>
    private static readonly Guid Region = Guid.NewGuid();

    private ProviderManager Manager => GetRequiredService<ProviderManager>();

    /// <summary>
    /// Sets neither PortalLoginAccess nor ShowInListIfNotActive, so the create checks on those fire
    /// only when a test sets them.
    /// </summary>
    private static CreateProviderArgs NewArgs(string code, string name, Guid? region = null) => new()
    {
        Id = Guid.NewGuid(), Code = code, Name = name, IsActive = true, PhoneNumber = "0100", AddressLine = "Main St 1",
        ContractStartDate = new DateTime(2025, 1, 1), ContractExpireDate = new DateTime(2026, 1, 1),
        PaymentType = PaymentTypeEnum.PerStudy, VisitMinimumPaidPercentage = 10, MaximumServicesNumber = 15,
        MaximumCoverageLimitPerRequest = 20, MaximumCoverageLimitPatientPerMonth = 10.5m,
        MaximumCoverageLimitPatientPerYear = 100, MaximumAnnualLimit = 1000, DeductionTaxPercentage = 5,
        RegionId = region ?? Region, RegionName = "Downtown", CityName = "Cairo", StateName = "Giza", CountryName = "Egypt",
    };

    /// <summary>The same values as the create args, as a host maps its input onto both.</summary>
    private static UpdateProviderArgs UpdateArgsOf(CreateProviderArgs create)
    {
        // Copies values by property name through reflection. The null-forgiving operator means
        // every update property must also exist on the create args; otherwise GetProperty returns
        // null and this throws.
        var args = new UpdateProviderArgs();
        foreach (var property in typeof(UpdateProviderArgs).GetProperties())
        {
            property.SetValue(args, typeof(CreateProviderArgs).GetProperty(property.Name)!.GetValue(create));
        }
        return args;
    }

    private async Task<ProviderEntity> CreateAsync(CreateProviderArgs args, Action<ProviderEntity>? setUp = null)
    {
        // setUp runs before the manager sees the entity, so documents, extra inputs and portal
        // data are saved by the same create call.
        var entity = ProviderEntity.Create(args);
        setUp?.Invoke(entity);
        var result = await Manager.CreateAsync(entity);
        // Joins the error messages into the assertion text so a rejected create shows why it
        // failed.
        Assert.True(result.IsSuccess, string.Join("; ", result.Errors.Select(e => e.Message)));
        return result.Value;
    }

    /// <summary>
    /// Reads through a fresh scope so only logs that reached storage are counted.
    /// </summary>
    private async Task<List<ProviderLogValueObject>> StoredLogsAsync(Guid id) =>
        (await GetInNewScope<ProviderManager>().GetLogsListByProviderIdAsync(id)).Value.ToList();

    [Fact]
    public async Task Create_logs_and_publishes_then_get_and_query_find_the_provider()
    {
        var created = await CreateAsync(NewArgs("P-01", "Referring Physician"));
        await CreateAsync(NewArgs("X-02", "Nile Insurance"));
        // The extra property is set after create and saved through the repository, and the read
        // below shows it round-trips.
        created.SetProperty("ReferringPhysician", true);
        await GetRequiredService<IProviderRepository>().UpdateAsync(created);

        var read = (await GetInNewScope<ProviderManager>().GetAsync(created.Id)).Value;
        Assert.Equal(("Referring Physician", "Egypt", true), (read.Name, read.Address.CountryName, read.GetProperty("ReferringPhysician")));
        Assert.True((await Manager.GetAsync(Guid.NewGuid())).IsFailed);
        var log = Assert.Single(await StoredLogsAsync(created.Id));
        Assert.Equal((LogTypeEnum.Add, ProviderLogActionEnum.ProviderCreated, "Provider created"), (log.LogType, log.LogAction, log.ActionDescription));
        Assert.Equal("P-01", Assert.Single(Events.Of<ProviderCreatedLocalEto>(), e => e.ProviderId == created.Id).ProviderCode);

        // " REFERRING " still matches "Referring Physician", so the name filter ignores case and
        // surrounding spaces; "p-0" likewise matches P-01 but not X-02.
        Assert.Equal(created.Id, Assert.Single((await Manager.CreateFilteredQuery(new() { Name = " REFERRING " })).Value).Id);
        Assert.Equal(created.Id, Assert.Single((await Manager.CreateFilteredQuery(new() { Code = "p-0" })).Value).Id);
        Assert.Equal(created.Id, Assert.Single((await Manager.CreateFilteredQuery(new() { Ids = [created.Id] })).Value).Id);
        // An empty Ids list applies no id filter and returns both providers.
        Assert.Equal(2, (await Manager.CreateFilteredQuery(new() { Ids = [] })).Value.Count());
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
    }

    [Fact]
    public async Task Create_rejects_a_taken_code_410_portal_login_without_password_and_a_missing_inactive_notice()
    {
        await CreateAsync(NewArgs("P-01", "First"));
        var noPassword = NewArgs("P-02", "Second");
        (noPassword.PortalLoginAccess, noPassword.PortalLoginUserName) = (true, "portal");
        var noNotice = NewArgs("P-03", "Third");
        noNotice.ShowInListIfNotActive = true;

        Assert.Equal(" Provider with code 'P-01' already exists", (await Manager.CreateAsync(ProviderEntity.Create(NewArgs("P-01", "Other")))).Errors[0].Message);
        // A user name without a password is rejected here; the update test covers a password
        // without a user name.
        Assert.Equal("Portal login access needs a user name and a password", (await Manager.CreateAsync(ProviderEntity.Create(noPassword))).Errors[0].Message);
        Assert.Equal("An inactive notice is required when the provider is shown in lists while inactive",
            (await Manager.CreateAsync(ProviderEntity.Create(noNotice))).Errors[0].Message);
        // Only the first provider exists afterwards, so none of the three rejected creates saved
        // anything.
        Assert.Single((await GetInNewScope<ProviderManager>().GetQueryableAsync()).Value);
    }

    [Fact]
    public async Task Update_logs_each_changed_field_stores_negative_limits_as_zero_and_replaces_the_address()
    {
        var create = NewArgs("P-01", "First");
        var id = (await CreateAsync(create)).Id;
        // Updates an entity loaded in its own scope, apart from the instance create returned.
        var manager = GetInNewScope<ProviderManager>();
        var entity = (await manager.GetAsync(id)).Value;
        // Starting from the create values means only the fields reassigned below differ, and each
        // differing field should add one log.
        var args = UpdateArgsOf(create);
        (args.Name, args.PhoneNumber, args.IsActive, args.MaximumAnnualLimit, args.MaximumServicesNumber) = ("Renamed", "0200", false, -5, -1);
        (args.RegionId, args.RegionName) = (Guid.NewGuid(), "Uptown");

        Assert.True((await manager.UpdateAsync(entity, args)).IsSuccess);

        var read = (await GetInNewScope<ProviderManager>().GetAsync(id)).Value;
        // MaximumAnnualLimit -5 and MaximumServicesNumber -1 read back as 0, so negative limits
        // are stored as zero rather than rejected.
        Assert.Equal(("Renamed", 0m, 0, false), (read.Name, read.MaximumAnnualLimit, read.MaximumServicesNumber, read.IsActive));
        // Region id and name change while the city stays Cairo, taken from the copied create
        // values, because the whole address is rewritten from the args.
        Assert.Equal((args.RegionId, "Uptown", "Cairo"), (read.Address.RegionId, read.Address.RegionName, read.Address.CityName));
        // After ProviderCreated, the logs run name, phone, max services, annual limit,
        // deactivation, then address. This follows the manager's own comparison order, not the
        // order in which the test assigned the fields.
        Assert.Equal(
            [ProviderLogActionEnum.ProviderCreated, ProviderLogActionEnum.NameChanged, ProviderLogActionEnum.DefaultPhoneNumberChanged,
             ProviderLogActionEnum.DefaultMaxServiceNumberChanged, ProviderLogActionEnum.MaximumAnnualLimitChanged,
             ProviderLogActionEnum.ProviderDeactivated, ProviderLogActionEnum.ProviderAddressChanged],
            (await StoredLogsAsync(id)).Select(l => l.LogAction));
        // One update event, carrying the unchanged code and the new name.
        Assert.Equal(("P-01", "Renamed"), Events.Of<ProviderUpdatedLocalEto>().Select(e => (e.ProviderCode, e.ProviderName)).Single());
    }

    [Fact]
    public async Task Update_with_unchanged_values_logs_nothing_and_rejects_a_taken_code_and_bad_portal_login()
    {
        var create = NewArgs("P-01", "First");
        var id = (await CreateAsync(create)).Id;
        await CreateAsync(NewArgs("P-02", "Second"));
        var manager = GetInNewScope<ProviderManager>();
        var entity = (await manager.GetAsync(id)).Value;

        // Unchanged values succeed but add no log; the final check still sees only
        // ProviderCreated.
        Assert.True((await manager.UpdateAsync(entity, UpdateArgsOf(create))).IsSuccess);
        var taken = UpdateArgsOf(create);
        taken.Code = "P-02";
        var noUser = UpdateArgsOf(create);
        (noUser.PortalLoginAccess, noUser.PortalLoginPassword) = (true, "secret");

        // Rejected because P-02 belongs to the second provider; the reread below shows the code
        // stayed P-01.
        Assert.Equal(" Provider with code 'P-02' already exists", (await manager.UpdateAsync(entity, taken)).Errors[0].Message);
        Assert.Equal("Portal login access needs a user name and a password", (await manager.UpdateAsync(entity, noUser)).Errors[0].Message);
        Assert.Equal([ProviderLogActionEnum.ProviderCreated], (await StoredLogsAsync(id)).Select(l => l.LogAction));
        Assert.Equal("P-01", (await GetInNewScope<ProviderManager>().GetAsync(id)).Value.Code);
    }

    [Fact]
    public async Task Delete_hides_the_provider_stores_its_log_and_publishes()
    {
        var provider = await CreateAsync(NewArgs("P-01", "First"));

        await Manager.DeleteAsync(provider);

        Assert.True((await GetInNewScope<ProviderManager>().GetAsync(provider.Id)).IsFailed);
        // IgnoreQueryFilters is needed because the deleted row is hidden from normal reads, as the
        // failed GetAsync above shows.
        var stored = await GetInNewScope<MasterdataDbContext>().Set<ProviderEntity>().IgnoreQueryFilters().SingleAsync(x => x.Id == provider.Id);
        Assert.True(stored.IsDeleted);
        Assert.Contains(stored.ProviderLogsList, l => l.LogType == LogTypeEnum.Delete && l.LogAction == ProviderLogActionEnum.ProviderDeleted);
        Assert.Equal(provider.Id, Assert.Single(Events.Of<ProviderDeletedLocalEto>()).ProviderId);
    }

    [Fact]
    public async Task Deactivate_and_activate_store_the_flag_with_a_log_each()
    {
        var provider = await CreateAsync(NewArgs("P-01", "First"));

        await Manager.DeactivateProvider(provider);
        Assert.False((await GetInNewScope<ProviderManager>().GetAsync(provider.Id)).Value.IsActive);
        await Manager.ActivateProvider(provider);
        // The second activate leaves no extra log, so a call that does not change the flag logs
        // nothing.
        await Manager.ActivateProvider(provider);

        Assert.True((await GetInNewScope<ProviderManager>().GetAsync(provider.Id)).Value.IsActive);
        // Both toggles use LogType Activate; only LogAction tells deactivation apart from
        // activation.
        Assert.Equal(
            [(LogTypeEnum.Add, ProviderLogActionEnum.ProviderCreated), (LogTypeEnum.Activate, ProviderLogActionEnum.ProviderDeactivated),
             (LogTypeEnum.Activate, ProviderLogActionEnum.ProviderActivated)],
            (await StoredLogsAsync(provider.Id)).Select(l => (l.LogType, l.LogAction)));
    }

    [Fact]
    public async Task Address_and_additional_info_copies_are_rewritten_in_the_stored_providers()
    {
        var first = await CreateAsync(NewArgs("P-01", "First"));
        var second = await CreateAsync(NewArgs("P-02", "Second"));
        var elsewhere = await CreateAsync(NewArgs("P-03", "Third", Guid.NewGuid()));
        var type = Guid.NewGuid();
        // AddAdditionalInfo changes only the in-memory entity, so the repository update that
        // follows is what saves it.
        Manager.AddAdditionalInfo(first, new() { ProviderId = first.Id, ProviderCode = "P-01", AdditionalInfo = [new() { AdditionalInfoTypeId = type, AdditionalInfoTypeName = "Tel", AdditionalInfoValue = "0100" }] });
        await GetRequiredService<IProviderRepository>().UpdateAsync(first);

        // Rewrites the address of every provider in Region: first and second take the new names,
        // while elsewhere keeps Downtown.
        Assert.True((await Manager.UpdateProviderAddressAsync(new() { RegionId = Region, RegionName = "New Downtown", CityName = "New Cairo", StateName = "Cairo", CountryName = "Egypt" })).IsSuccess);
        // Renames the info type and sets its regex and obligatoriness on first's stored copy,
        // while its value 0100 stays.
        await GetRequiredService<IProviderRepository>().UpdateProviderAdditionalInfoAsync(first.Id,
            new() { AdditionalInfoTypeId = type, AdditionalInfoTypeName = "Phone", ValidationRegex = "^[0-9]+$", Obligatoriness = ObligatorinessEnum.Mandatory });

        var manager = GetInNewScope<ProviderManager>();
        foreach (var id in new[] { first.Id, second.Id })
        {
            var address = (await manager.GetAsync(id)).Value.Address;
            Assert.Equal((Region, "New Downtown", "New Cairo", "Cairo"), (address.RegionId, address.RegionName, address.CityName, address.StateName));
        }
        Assert.Equal("Downtown", (await manager.GetAsync(elsewhere.Id)).Value.Address.RegionName);
        var info = Assert.Single((await manager.GetAsync(first.Id)).Value.AdditionalInfo);
        Assert.Equal(("Phone", "0100", "^[0-9]+$", ObligatorinessEnum.Mandatory), (info.AdditionalInfoTypeName, info.AdditionalInfoValue, info.ValidationRegex, info.Obligatoriness));
    }

    [Fact]
    public async Task Additional_info_add_checks_the_regex_413_replaces_the_list_and_add_and_remove_are_logged()
    {
        var provider = await CreateAsync(NewArgs("P-01", "First"));
        AdditionalInfoValueObjectArgs Value(string name, string value) => new() { AdditionalInfoTypeId = Guid.NewGuid(), AdditionalInfoTypeName = name, AdditionalInfoValue = value, ValidationRegex = "^[0-9]+$" };
        ProviderAdditionalInfoArgs Args(params AdditionalInfoValueObjectArgs[] values) => new() { ProviderId = provider.Id, ProviderCode = "P-01", AdditionalInfo = [.. values] };

        // "abc" fails "^[0-9]+$", so the add throws a UserFriendlyException with code 413 instead
        // of returning a failed result.
        var error = Assert.Throws<UserFriendlyException>(() => Manager.AddAdditionalInfo(provider, Args(Value("Mobile", "abc"))));
        Assert.Equal(("ErrorCode:Masterdata:413", "The value given for Mobile does not match its format"), (error.Code, error.Message));
        Manager.AddAdditionalInfo(provider, Args(Value("Mobile", "0100")));
        // This add replaces the list rather than appending, so only Tel and Fax remain, in the
        // order given.
        Manager.AddAdditionalInfo(provider, Args(Value("Tel", "0200"), Value("Fax", "0300")));
        await GetRequiredService<IProviderRepository>().UpdateAsync(provider);

        Assert.Equal(["Tel", "Fax"], (await GetInNewScope<ProviderManager>().GetAsync(provider.Id)).Value.AdditionalInfo.Select(x => x.AdditionalInfoTypeName));
        Manager.RemoveAdditionalInfo(provider);
        await GetRequiredService<IProviderRepository>().UpdateAsync(provider);

        Assert.Empty((await GetInNewScope<ProviderManager>().GetAsync(provider.Id)).Value.AdditionalInfo);
        // One Add from create, one for each accepted add, then one Delete for the removal; the
        // rejected add logged nothing.
        Assert.Equal([LogTypeEnum.Add, LogTypeEnum.Add, LogTypeEnum.Add, LogTypeEnum.Delete], (await StoredLogsAsync(provider.Id)).Select(l => l.LogType));
    }

    [Fact]
    public async Task Documents_portal_data_and_visible_extra_inputs_load_with_their_providers()
    {
        // Numbers options from 1 and hides the last option when there is one; hidden also hides
        // the input itself.
        static ProviderExtraInputEntity Input(ProviderEntity p, string field, bool hidden, params string[] options)
        {
            var input = ProviderExtraInputEntity.Create(new() { ProviderId = p.Id, ProviderName = p.Name, FieldName = field });
            input.AddExtraInputDDLOptions(options.Select((o, i) => DDLInputOptionEntity.Create(new() { OptionId = i + 1, OptionValue = o })).ToList());
            input.DDLOptions.LastOrDefault()?.Hide();
            if (hidden) input.Hide();
            return input;
        }
        var document = Guid.NewGuid();
        var args = NewArgs("P-01", "First");
        (args.SuspendJobOrder, args.SuspendDeliveryProcess) = (true, true);
        // Both suspend flags are set here, while SuspendReportingProcess is left unset and reads
        // back false.
        var first = await CreateAsync(args, p =>
        {
            p.AddProviderDocuments([ProviderDocumentValueObject.Create(p.Id, "Contract", "Signed", true, document)]);
            p.AddProviderExtraInputs([Input(p, "Card", false, "Gold", "Silver", "Old"), Input(p, "Legacy", true)]);
            var portal = ProviderBranchPortalDataEntity.Create(new() { ProviderId = p.Id, BranchId = Guid.NewGuid(), BranchName = "Main" });
            portal.AddBranchPortalData([BranchPortalDataValueObject.Create(new() { UserName = "user", Password = "pass" })]);
            p.AddProviderBranchPortalData([portal]);
        });
        var second = await CreateAsync(NewArgs("P-02", "Second"), p => p.AddProviderExtraInputs([Input(p, "Member no", false)]));
        var manager = GetInNewScope<ProviderManager>();

        var documents = (await manager.GetDocumentByProviderIdAsync(first.Id)).Value;
        Assert.Equal(("Contract", "Signed", true, document), documents.Documents.Select(d => (d.Text, d.Description, d.Required, d.Document)).Single());
        Assert.Equal((true, false, true), (documents.SuspendJobOrder, documents.SuspendReportingProcess, documents.SuspendDeliveryProcess));
        // Only Card returns, since the hidden Legacy input is left out, and it lists Gold and
        // Silver because its last option, Old, was hidden.
        var input = Assert.Single(await manager.GetExtraInputsByProviderIdAsync(first.Id));
        Assert.Equal(("Card", "First"), (input.FieldName, input.ProviderName));
        Assert.Equal(["Gold", "Silver"], input.DDLOptions.Select(o => o.OptionValue));
        // Sorted before comparing so the assertion does not depend on the order across providers.
        Assert.Equal(["Card", "Member no"], (await manager.GetExtraInputsByProviderIdsAsync([first.Id, second.Id])).Select(i => i.FieldName).Order());
        var portal = Assert.Single((await manager.GetAsync(first.Id)).Value.BranchPortalData);
        Assert.Equal(("Main", "user"), (portal.BranchName, Assert.Single(portal.PortalData).UserName));
    }
}
