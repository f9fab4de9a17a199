/*
 * Checks the manager for links between a modality and a service. Links are created, read, updated
 * and deleted with local events, cleared for a whole modality, have their embedded modality and
 * service copies rewritten, and are replaced per modality. The last test calls the repository's
 * bulk upsert directly. Links are built with NewLink and read back through StoredAsync or a
 * fresh-scope manager, so the assertions see saved data. Events come from the recorder the base
 * class registers, which keeps every local event raised during the test.
 */
using Melteria.Masterdata.Args.ModalityService;
using Melteria.Masterdata.EntityFrameworkCore;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.ModalityService;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Melteria.Masterdata.Tests;

public class ModalityServiceTests : MasterdataTestBase
{
    /// <summary>
    /// Ct and Us serve as modality ids, Mri as a service id.
    /// </summary>
    private static readonly Guid Ct = Guid.NewGuid(), Us = Guid.NewGuid(), Mri = Guid.NewGuid();

    private ModalityServiceManager Manager => GetRequiredService<ModalityServiceManager>();

    /// <summary>
    /// Every link is active, has TimeConsumed 10 and the codes M and S; passing id reuses an
    /// existing key.
    /// </summary>
    private static ModalityServiceEntity NewLink(Guid modalityId, Guid serviceId, Guid? id = null) =>
        ModalityServiceEntity.Create(new CreateModalityServiceArgs
        {
            Id = id ?? Guid.NewGuid(), Active = true, TimeConsumed = 10,
            Modality = new ModalityServiceModalityValueObjectArgs { Id = modalityId, Code = "M", Name = "Modality", PatientMaxWeight = 150 },
            Service = new ModalityServiceValueObjectArgs { Id = serviceId, Code = "S", Name = "Service", ExamGender = GenderEnum.Female }
        });

    /// <summary>
    /// Reads through a fresh scope's manager; its queryable leaves out rows the query filters
    /// exclude, which the replacement test bypasses with IgnoreQueryFilters.
    /// </summary>
    private async Task<List<ModalityServiceEntity>> StoredAsync() =>
        await (await GetInNewScope<ModalityServiceManager>().GetQueryableAsync()).Value.OrderBy(x => x.TimeConsumed).ToListAsync();

    [Fact]
    public async Task Create_get_update_and_delete_links_with_events()
    {
        var link = (await Manager.CreateAsync(NewLink(Ct, Mri))).Value;
        // Creating the same modality and service pair again succeeds: the count below is 2 and two
        // created events are recorded.
        await Manager.CreateAsync(NewLink(Ct, Mri));

        Assert.Equal(GenderEnum.Female, (await GetInNewScope<ModalityServiceManager>().GetAsync(link.Id)).Value.Service.ExamGender);
        Assert.Equal(2, (await StoredAsync()).Count);
        // Only Active and TimeConsumed are given, and the read below shows the modality copy still
        // holds Ct.
        await Manager.UpdateAsync(link, new UpdateModalityServiceArgs { Active = false, TimeConsumed = 12.5m });
        var stored = (await GetInNewScope<ModalityServiceManager>().GetAsync(link.Id)).Value;
        Assert.Equal((false, 12.5m, Ct), (stored.Active, stored.TimeConsumed, stored.Modality.Id));

        var missing = Guid.NewGuid();
        Assert.Equal($"Modality Service {missing} was not found", (await Manager.DeleteAsync(missing)).Errors[0].Message);
        Assert.True((await Manager.DeleteAsync(link.Id)).IsSuccess);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => GetInNewScope<ModalityServiceManager>().GetAsync(link.Id));
        Assert.Equal(2, Events.Of<ModalityServiceCreatedLocalEto>().Count());
        Assert.Equal(link.Id, Assert.Single(Events.Of<ModalityServiceUpdatedLocalEto>()).ModalityServiceId);
        Assert.Equal(link.Id, Assert.Single(Events.Of<ModalityServiceDeletedLocalEto>()).ModalityServiceId);
    }

    [Fact]
    public async Task All_links_of_a_modality_are_deleted()
    {
        await Manager.CreateAsync(NewLink(Ct, Mri));
        await Manager.CreateAsync(NewLink(Ct, Guid.NewGuid()));
        await Manager.CreateAsync(NewLink(Us, Mri));

        Assert.True((await Manager.DeleteModalityServiceAsync(Ct)).IsSuccess);

        // Both Ct links are gone, whatever their service, and the Us link stays.
        Assert.Equal(Us, Assert.Single(await StoredAsync()).Modality.Id);
    }

    [Fact]
    public async Task Service_and_modality_copies_are_rewritten()
    {
        await Manager.CreateAsync(NewLink(Ct, Mri));
        await Manager.CreateAsync(NewLink(Us, Guid.NewGuid()));

        // Rewrites the service copy in every link whose service id is Mri; the Us link carries
        // another service and keeps code S.
        await Manager.UpdateServiceValueObjectAsync(new ModalityServiceValueObjectArgs
            { Id = Mri, Code = "S9", Name = "MRI head", SecondaryLanguageName = "IRM", ExamGender = GenderEnum.Male });
        await Manager.UpdateModalityValueObjectAsync(new ModalityServiceModalityValueObjectArgs { Id = Ct, Code = "M9", Name = "CT 9", PatientMaxWeight = 90 });

        var links = await StoredAsync();
        var renamed = links.Single(x => x.Modality.Id == Ct);
        Assert.Equal(("S9", "MRI head", "IRM", GenderEnum.Male), (renamed.Service.Code, renamed.Service.Name, renamed.Service.SecondaryLanguageName, renamed.Service.ExamGender));
        Assert.Equal(("M9", "CT 9", 90m), (renamed.Modality.Code, renamed.Modality.Name, renamed.Modality.PatientMaxWeight));
        var other = links.Single(x => x.Modality.Id == Us);
        Assert.Equal(("S", "M"), (other.Service.Code, other.Modality.Code));
    }

    [Fact]
    public async Task Replacing_a_modalitys_links_deletes_the_old_ones_for_real()
    {
        var old = (await Manager.CreateAsync(NewLink(Ct, Mri))).Value;
        await Manager.CreateAsync(NewLink(Ct, Guid.NewGuid()));
        await Manager.CreateAsync(NewLink(Us, Mri));

        // An empty list still succeeds, yet all three links stay stored.
        Assert.True((await Manager.UpdateManyModalityServicesAsync(Ct, [])).IsSuccess);
        Assert.Equal(3, (await StoredAsync()).Count);
        var reused = NewLink(Ct, Mri, old.Id);
        var result = await Manager.UpdateManyModalityServicesAsync(Ct, [reused, NewLink(Ct, Guid.NewGuid())]);

        Assert.True(result.IsSuccess);
        // IgnoreQueryFilters also returns soft-deleted rows. Of the three earlier links only the
        // Us one remains, and with reused and the new Ct link that makes 3. So the earlier Ct rows
        // are no longer stored at all, and old.Id could be inserted again.
        var all = await GetInNewScope<MasterdataDbContext>().Set<ModalityServiceEntity>().IgnoreQueryFilters().ToListAsync();
        Assert.Equal(3, all.Count);
        Assert.False(all.Single(x => x.Id == old.Id).IsDeleted);
        // Exactly one uploaded event is recorded although both replacement calls succeeded, so the
        // empty call raised none.
        Assert.Equal(Ct, Assert.Single(Events.Of<ModalityServicesUploadedLocalEto>()).ModalityId);
    }

    [Fact]
    public async Task Bulk_upsert_updates_stored_links_and_inserts_new_ones()
    {
        var stored = (await Manager.CreateAsync(NewLink(Ct, Mri))).Value;
        var repository = GetInNewScope<IModalityServiceRepository>();
        var changed = NewLink(Us, Mri, stored.Id);

        // changed keeps stored.Id but moves to modality Us; the result, 2 links that are both Us,
        // shows the stored row was updated in place and the other one inserted.
        await repository.BulkInsertOrUpdateAsync([changed, NewLink(Us, Guid.NewGuid())]);

        var links = await StoredAsync();
        Assert.Equal(2, links.Count);
        Assert.All(links, x => Assert.Equal(Us, x.Modality.Id));
    }
}
