using Melteria.Masterdata.Args.ModalityService;
using Melteria.Masterdata.ModalityService;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreModalityServiceRepository(MasterdataDbContext dbContext)
    : EfCoreBulkRepository<ModalityServiceEntity>(dbContext), IModalityServiceRepository
{
    /// <summary>Deletes (softly, as any delete) every link of the modality.</summary>
    public async Task DeleteModalityServiceAsync(Guid modalityId)
        => await DeleteAsync(x => x.Modality.Id == modalityId);

    /// <summary>Rewrites the service copy on every link of that service.</summary>
    public async Task UpdateServiceValueObjectAsync(ModalityServiceValueObjectArgs service)
    {
        foreach (var link in await DbContext.Set<ModalityServiceEntity>().Where(x => x.Service.Id == service.Id).ToListAsync())
        {
            link.Service = ModalityServiceValueObject.Create(service);
        }
        await DbContext.SaveChangesAsync();
    }

    /// <summary>Rewrites the modality copy on every link of that modality.</summary>
    public async Task UpdateModalityValueObjectAsync(ModalityServiceModalityValueObjectArgs modality)
    {
        foreach (var link in await DbContext.Set<ModalityServiceEntity>().Where(x => x.Modality.Id == modality.Id).ToListAsync())
        {
            link.Modality = ModalityValueObject.Create(modality);
        }
        await DbContext.SaveChangesAsync();
    }
}
