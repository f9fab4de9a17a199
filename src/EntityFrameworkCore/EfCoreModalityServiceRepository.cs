using Melteria.Masterdata.Args.ModalityService;
using Melteria.Masterdata.ModalityService;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreModalityServiceRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, ModalityServiceEntity, Guid>(dbContext), IModalityServiceRepository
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

    /// <summary>Updates the links whose id is stored (deleted ones too, which come back), inserts the rest.</summary>
    public async Task BulkInsertOrUpdateAsync(List<ModalityServiceEntity> entities)
    {
        var ids = entities.Select(x => x.Id).ToList();
        var stored = await DbContext.Set<ModalityServiceEntity>().IgnoreQueryFilters().AsNoTracking()
            .Where(x => ids.Contains(x.Id)).Select(x => x.Id).ToListAsync();
        foreach (var entity in entities)
        {
            if (stored.Contains(entity.Id))
            {
                DbContext.Update(entity);
            }
            else
            {
                DbContext.Add(entity);
            }
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task BulkInsertAsync(List<ModalityServiceEntity> entities)
        => await InsertManyAsync(entities);

    public async Task BulkUpdateAsync(List<ModalityServiceEntity> entities)
        => await UpdateManyAsync(entities);

    /// <summary>Removes the rows for real, so their ids can be inserted again.</summary>
    public async Task BulkDeleteAsync(List<ModalityServiceEntity> entities)
    {
        DbContext.RemoveRange(entities);
        await DbContext.SaveChangesAsync();
    }
}
