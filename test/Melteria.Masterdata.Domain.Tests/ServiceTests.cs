/*
 * Tests the service manager, whose services hold copies of their group, classification, body parts
 * and extra required services, not links to them. The four static ValueObjectArgs have fixed ids
 * for the whole class. Every Args call reuses them, so the rename and delete calls can find every
 * copy by those ids. Services are built with Args and saved through the manager. ReadAsync then
 * loads them through the repository in a new scope, so the checks see stored state. That matters
 * where in-memory and stored values differ.
 */
using Melteria.Masterdata.Args.Service;
using Melteria.Masterdata.Args.Shared;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Service;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ServiceTests : MasterdataTestBase
{
    private static readonly ValueObjectArgs Group = new() { Id = Guid.NewGuid(), Code = "G1", Name = "Radiology" };
    private static readonly ValueObjectArgs Ct = new() { Id = Guid.NewGuid(), Code = "C1", Name = "CT" };
    private static readonly ValueObjectArgs Head = new() { Id = Guid.NewGuid(), Code = "B1", Name = "Head" };
    private static readonly ValueObjectArgs Chest = new() { Id = Guid.NewGuid(), Code = "B2", Name = "Chest" };

    private IServiceManager Manager => GetRequiredService<IServiceManager>();

    /// <summary>
    /// Every service gets the HIS code "H-" plus its code, two body parts, one extra required
    /// service and an Exam type with a report level, so only code and name vary unless a test edits
    /// the args.
    /// </summary>
    private static CreateServiceArgs Args(string code, string name, bool isActive = true) => new()
    {
        Id = Guid.NewGuid(), Code = code, HISCode = "H-" + code, Name = name, IsActive = isActive, ServiceGroup = Group,
        Classification = Ct, BodyParts = [Head, Chest], Services = [new() { Id = Guid.NewGuid(), Code = "S0", Name = "Contrast" }],
        ServiceType = ServiceTypeEnum.Exam, ReportLevel = ReportStatusEnum.Reported, ExamGender = GenderEnum.Female,
        DefaultReportingTime = 1.5m, Taxable = true
    };

    private async Task<ServiceEntity> CreateAsync(string code, string name, bool isActive = true)
        => (await Manager.CreateAsync(ServiceEntity.Create(Args(code, name, isActive)))).Value;

    /// <summary>
    /// Goes past the manager to the repository. A missing id throws here rather than returning a
    /// failed result.
    /// </summary>
    private Task<ServiceEntity> ReadAsync(Guid id) => GetInNewScope<IServiceRepository>().GetAsync(id);

    [Fact]
    public async Task Create_get_and_query_services()
    {
        var brain = await CreateAsync("CT-BR", "CT Brain");
        await CreateAsync("CT-AB", "CT Abdomen");
        await CreateAsync("MR-AB", "MR Abdomen", isActive: false);

        var read = (await GetInNewScope<IServiceManager>().GetAsync(brain.Id)).Value;
        Assert.Equal(("H-CT-BR", "CT", "Radiology"), (read.HISCode, read.Classification.ClassificationName, read.ServiceGroup.ServiceGroupName));
        Assert.Equal((ServiceTypeEnum.Exam, ReportStatusEnum.Reported, GenderEnum.Female, 1.5m),
            (read.ServiceType, read.ReportLevel, read.ExamGender, read.DefaultReportingTime));
        Assert.Equal(["Head", "Chest"], read.BodyParts.Select(b => b.BodyPartName));
        // Each body part copy carries the owning service's id and code, which the manager fills
        // in.
        Assert.All(read.BodyParts, b => Assert.Equal((brain.Id, "CT-BR"), (b.ServiceId, b.ServiceCode)));
        Assert.Equal("Contrast", Assert.Single(read.AdditionalRequiredServices).Name);
        Assert.Equal(brain.Id, Events.Of<ServiceCreatedLocalEto>().First().ServiceId);

        // The inactive MR-AB is left out of GetQueryableAsync, so 2 of the 3 remain.
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Value.Count());
        // The name filter matches case-insensitively and keeps the inactive MR Abdomen. "Name
        // desc" puts MR before CT.
        var query = (await Manager.CreateFilteredQuery(new() { Name = " abdomen", Sorting = "Name desc" })).Value;
        Assert.Equal(["MR Abdomen", "CT Abdomen"], query.Select(x => x.Name).ToList());
        // Code "ct" with IsActive true excludes MR-AB by both rules, and "Code" sorting puts CT-AB
        // before CT-BR.
        Assert.Equal(["CT Abdomen", "CT Brain"], (await Manager.CreateFilteredQuery(new() { Code = "ct", IsActive = true, Sorting = "Code" })).Value.Select(x => x.Name).ToList());
        Assert.True((await Manager.GetAsync(Guid.NewGuid())).IsFailed);
    }

    [Fact]
    public async Task Get_by_name_ignores_case_and_a_miss_fails_411()
    {
        var brain = await CreateAsync("CT-BR", "CT Brain");

        Assert.Equal(brain.Id, (await Manager.GetServiceByNameAsync("ct BRAIN")).Value.Id);
        Assert.Equal("Service MR Brain was not found", (await Manager.GetServiceByNameAsync("MR Brain")).Errors[0].Message);
    }

    [Fact]
    public async Task Create_checks_code_his_code_and_name_in_order_410_and_an_exam_needs_a_report_level_425()
    {
        await CreateAsync("CT-BR", "CT Brain");

        // Returns only the first error, so each step shows which check runs first.
        async Task<string> Fails(CreateServiceArgs args) => (await Manager.CreateAsync(ServiceEntity.Create(args))).Errors[0].Message;
        // The args clash on code, HIS code and name at once. Each step clears one clash to expose
        // the next: code, then HIS code, then name.
        var all = Args("CT-BR", "CT Brain");
        Assert.Equal("Service with code 'CT-BR' already exists", await Fails(all));
        all.Code = "X";
        Assert.Equal("Service with HIS code 'H-CT-BR' already exists", await Fails(all));
        all.HISCode = "X";
        Assert.Equal("Service with name 'CT Brain' already exists", await Fails(all));
        // An Exam with no report level is rejected. The same args pass once the type is Service,
        // so the rule applies only to exams.
        var exam = Args("X", "X");
        exam.ReportLevel = null;
        Assert.Equal("ReportLevel is required", await Fails(exam));
        exam.ServiceType = ServiceTypeEnum.Service;
        Assert.True((await Manager.CreateAsync(ServiceEntity.Create(exam))).IsSuccess);
        // Only the first service and the non-exam one were stored, and each published one created
        // event.
        Assert.Equal(2, await GetInNewScope<IServiceRepository>().GetCountAsync());
        Assert.Equal(2, Events.Of<ServiceCreatedLocalEto>().Count());
    }

    [Fact]
    public async Task Update_patches_scalars_replaces_the_copies_and_checks_uniqueness()
    {
        var brain = await CreateAsync("CT-BR", "CT Brain");
        await CreateAsync("CT-AB", "CT Abdomen");
        var group = new ValueObjectArgs { Id = Guid.NewGuid(), Code = "G2", Name = "Imaging" };
        var mri = new ValueObjectArgs { Id = Guid.NewGuid(), Code = "C2", Name = "MRI" };

        // Update checks each changed field against other services: code, HIS code, then name.
        Assert.Equal("Service with code 'CT-AB' already exists", (await Manager.UpdateAsync(brain, new() { Code = "CT-AB" })).Errors[0].Message);
        Assert.Equal("Service with HIS code 'H-CT-AB' already exists", (await Manager.UpdateAsync(brain, new() { HISCode = "H-CT-AB" })).Errors[0].Message);
        Assert.Equal("Service with name 'CT Abdomen' already exists", (await Manager.UpdateAsync(brain, new() { Name = "CT Abdomen" })).Errors[0].Message);
        // Scalars left null keep their values. The group, classification and lists given here
        // replace the old copies, and an empty Services list clears them.
        var result = await Manager.UpdateAsync(brain, new()
        {
            Name = "CT Head", Taxable = false, DefaultReportingTime = 2m, ServiceGroup = group, Classification = mri,
            BodyParts = [Chest], Services = []
        });

        Assert.True(result.IsSuccess);
        var read = await ReadAsync(brain.Id);
        Assert.Equal(("CT-BR", "CT Head", false, 2m, ReportStatusEnum.Reported), (read.Code, read.Name, read.Taxable, read.DefaultReportingTime, read.ReportLevel));
        Assert.Equal(("Imaging", "MRI"), (read.ServiceGroup.ServiceGroupName, read.Classification.ClassificationName));
        Assert.Equal(Chest.Id, Assert.Single(read.BodyParts).BodyPartId);
        Assert.Empty(read.AdditionalRequiredServices);
        // The three rejected updates published nothing, so one event remains.
        var updated = Assert.Single(Events.Of<ServiceUpdatedLocalEto>());
        Assert.Equal(("CT Head", false, 2m), (updated.ServiceName, updated.Taxable, updated.DefaultReportingTime));
    }

    [Fact]
    public async Task Update_to_an_exam_without_a_report_level_fails_425_and_stores_nothing()
    {
        var args = Args("US", "Ultrasound");
        (args.ServiceType, args.ReportLevel) = (ServiceTypeEnum.Service, null);
        var service = (await Manager.CreateAsync(ServiceEntity.Create(args))).Value;
        var other = await CreateAsync("MR", "MR Knee");

        var result = await Manager.UpdateAsync(service, new() { ServiceType = ServiceTypeEnum.Exam, Name = "US Exam" });
        // This update gives a second event source, so the single event proves the failed update
        // published none.
        await Manager.UpdateAsync(other, new() { Taxable = false });

        Assert.Equal("ReportLevel is required", result.Errors[0].Message);
        // Name was changed in the same failed call, yet it was not stored either.
        Assert.Equal((ServiceTypeEnum.Service, "Ultrasound"), ((await ReadAsync(service.Id)).ServiceType, (await ReadAsync(service.Id)).Name));
        Assert.Equal(other.Id, Assert.Single(Events.Of<ServiceUpdatedLocalEto>()).ServiceId);
        Assert.True((await Manager.UpdateAsync(service, new() { ServiceType = ServiceTypeEnum.Exam, ReportLevel = ReportStatusEnum.Verified })).IsSuccess);
        Assert.Equal(ReportStatusEnum.Verified, (await ReadAsync(service.Id)).ReportLevel);
    }

    [Fact]
    public async Task Delete_removes_the_service_and_a_missing_id_fails_411()
    {
        var brain = await CreateAsync("CT-BR", "CT Brain");
        var missing = Guid.NewGuid();

        Assert.True((await Manager.DeleteAsync(brain.Id)).IsSuccess);

        Assert.Equal($"Service {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => ReadAsync(brain.Id));
        Assert.Equal((brain.Id, "CT Brain"), Events.Of<ServiceDeletedLocalEto>().Select(e => (e.ServiceId, e.ServiceName)).Single());
    }

    [Fact]
    public async Task Body_parts_are_replaced_and_saved_or_removed_until_the_next_update()
    {
        var brain = await CreateAsync("CT-BR", "CT Brain");
        var neck = new ServiceBodyPartArgs { BodyPartId = Guid.NewGuid(), BodyPartCode = "B3", BodyPartName = "Neck" };

        // The given list replaces the body parts: Head and Chest are gone, and only Neck is
        // stored.
        await Manager.AddBodyPartsAsync(brain, new() { ServiceId = brain.Id, ServiceCode = brain.Code, BodyParts = [neck] });
        Assert.Equal("Neck", Assert.Single((await ReadAsync(brain.Id)).BodyParts).BodyPartName);

        // Removal only clears the in-memory list. The store keeps Neck until the next UpdateAsync
        // saves the entity, even with empty args.
        Assert.True((await Manager.RemoveServiceBodyPartsAsync(brain)).IsSuccess);
        Assert.Empty(brain.BodyParts);
        Assert.Single((await ReadAsync(brain.Id)).BodyParts);
        await Manager.UpdateAsync(brain, new());
        Assert.Empty((await ReadAsync(brain.Id)).BodyParts);
    }

    [Fact]
    public async Task Renamed_or_deleted_sources_rewrite_the_copies_on_every_service()
    {
        var brain = await CreateAsync("CT-BR", "CT Brain");
        var abdomen = await CreateAsync("CT-AB", "CT Abdomen");
        // Ultrasound has only Chest, no classification and its own group, so only the body part
        // delete should reach it.
        var other = Args("US", "Ultrasound");
        (other.Classification, other.BodyParts, other.ServiceGroup) = (null, [Chest], new() { Id = Guid.NewGuid(), Code = "G9", Name = "Other" });
        var ultrasound = (await Manager.CreateAsync(ServiceEntity.Create(other))).Value;

        // Each call rewrites the copies by source id on every service that holds one. Head becomes
        // Skull, and Chest is dropped everywhere.
        await Manager.UpdateServiceBodyPartAsync(Head.Id, "B1", "Skull");
        await Manager.DeleteServiceBodyPartAsync(Chest.Id);
        await Manager.UpdateServiceClassificationAsync(Ct.Id, "C1", "Computed Tomography");
        await Manager.UpdateServiceServiceGroupAsync(Group.Id, "G1", "Diagnostic Imaging");

        foreach (var id in new[] { brain.Id, abdomen.Id })
        {
            var read = await ReadAsync(id);
            Assert.Equal("Skull", Assert.Single(read.BodyParts).BodyPartName);
            Assert.Equal("Computed Tomography", read.Classification.ClassificationName);
            Assert.Equal("Diagnostic Imaging", read.ServiceGroup.ServiceGroupName);
        }
        var untouched = await ReadAsync(ultrasound.Id);
        // The group rename targeted Group.Id, so "Other" is unchanged. Losing Chest left
        // ultrasound with no body parts.
        Assert.Equal(("Other", 0), (untouched.ServiceGroup.ServiceGroupName, untouched.BodyParts.Count));

        await Manager.DeleteServiceClassificationAsync(Ct.Id);
        Assert.Null((await ReadAsync(brain.Id)).Classification);
        // Deleting the classification nulls that copy but leaves the group copy alone.
        Assert.Equal("Diagnostic Imaging", (await ReadAsync(abdomen.Id)).ServiceGroup.ServiceGroupName);
    }

    [Fact]
    public async Task Uploading_replaces_the_whole_catalogue_and_an_empty_upload_changes_nothing()
    {
        var brain = await CreateAsync("CT-BR", "CT Brain");
        await CreateAsync("CT-AB", "CT Abdomen");
        // Reuses brain's id and code with a new name, so the upload updates brain rather than
        // adding a second CT-BR.
        var again = Args("CT-BR", "CT Brain 2");
        again.Id = brain.Id;
        var upload = new List<ServiceEntity> { ServiceEntity.Create(again), ServiceEntity.Create(Args("MR", "MR Knee")) };

        // An empty upload succeeds, stores no change and, per the single event checked later,
        // publishes nothing.
        Assert.True((await Manager.UpdateManyServicesAsync([])).IsSuccess);
        Assert.Equal(2, await GetInNewScope<IServiceRepository>().GetCountAsync());
        Assert.True((await Manager.UpdateManyServicesAsync(upload)).IsSuccess);

        // Only the two uploaded services remain. CT-AB was absent from the upload and is gone.
        var stored = (await GetInNewScope<IServiceManager>().GetQueryableAsync()).Value.OrderBy(x => x.Code).ToList();
        Assert.Equal(["CT Brain 2", "MR Knee"], stored.Select(x => x.Name));
        Assert.All(stored, s => Assert.Equal((2, 1, "CT"), (s.BodyParts.Count, s.AdditionalRequiredServices.Count, s.Classification.ClassificationName)));
        // The one upload event lists the ids in upload order.
        Assert.Equal(upload.Select(x => x.Id), Assert.Single(Events.Of<ServiceUploadedLocalEto>()).ServiceIds);
    }
}
