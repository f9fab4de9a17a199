/*
 * Each method finds the services that copy a body part, classification or service group, then
 * changes or removes that copy in memory. It saves all of them with one SaveChangesAsync call.
 * Both body-part methods use ServicesWithBodyPartAsync to load the services whose list holds the
 * id.
 */
using Melteria.Masterdata.Service;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// Rewrites the copies that the current tenant's services keep, and replaces services in bulk.
/// </summary>
public class EfCoreServiceRepository(MasterdataDbContext dbContext)
    : EfCoreBulkRepository<ServiceEntity>(dbContext), IServiceRepository
{
    public async Task UpdateServiceBodyPartsAsync(Guid id, string code, string name)
    {
        // Services are loaded because their list contains the id, but those lists also hold other
        // parts. The flattened entries are therefore filtered again, so only the matching entries
        // get the new code and name.
        foreach (var bodyPart in (await ServicesWithBodyPartAsync(id)).SelectMany(x => x.BodyParts).Where(x => x.BodyPartId == id))
        {
            bodyPart.BodyPartCode = code;
            bodyPart.BodyPartName = name;
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task DeleteServiceBodyPartAsync(Guid id)
    {
        foreach (var service in await ServicesWithBodyPartAsync(id))
        {
            // The list is rebuilt without that id: parts [A, B] with A deleted leave [B].
            service.AddServiceBodyPartsList(service.BodyParts.Where(x => x.BodyPartId != id).ToList());
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task UpdateServiceClassificationAsync(Guid id, string code, string name)
    {
        foreach (var service in await DbContext.Set<ServiceEntity>().Where(x => x.Classification.ClassificationId == id).ToListAsync())
        {
            // The id stays the same; the copy is replaced whole with the new code and name.
            service.Classification = ServiceClassificationValueObject.Create(id, code, name);
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task DeleteServiceClassificationAsync(Guid id)
    {
        foreach (var service in await DbContext.Set<ServiceEntity>().Where(x => x.Classification.ClassificationId == id).ToListAsync())
        {
            // The copy is cleared to null rather than blanked.
            service.Classification = null;
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task UpdateServiceServiceGroupAsync(Guid id, string code, string name)
    {
        foreach (var service in await DbContext.Set<ServiceEntity>().Where(x => x.ServiceGroup.ServiceGroupId == id).ToListAsync())
        {
            service.ServiceGroup = ServiceServiceGroupValueObject.Create(id, code, name);
        }
        await DbContext.SaveChangesAsync();
    }

    private async Task<List<ServiceEntity>> ServicesWithBodyPartAsync(Guid id)
        => await DbContext.Set<ServiceEntity>().Where(x => x.BodyParts.Any(b => b.BodyPartId == id)).ToListAsync();
}
