using Melteria.Masterdata.Args.MainPriceListService;
using Melteria.Masterdata.MainPriceListService;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreMainPriceListServiceRepository(MasterdataDbContext dbContext)
    : EfCoreBulkRepository<MainPriceListServiceEntity>(dbContext), IMainPriceListServiceRepository
{
    /// <summary>Every row holding the service takes the new copy of it.</summary>
    public async Task UpdateMainPriceListsServiceAsync(UpdateServiceValueObjectArgs args)
    {
        foreach (var row in await DbContext.Set<MainPriceListServiceEntity>().Where(x => x.Service.Id == args.Id).ToListAsync())
        {
            row.Service = MainPriceListServiceValueObject.Create(args);
        }
        await DbContext.SaveChangesAsync();
    }

    /// <summary>Deletes the rows for real, so the same rows can be added again later.</summary>
    public async Task DeleteMainPriceListsServiceAsync(Guid serviceId)
        => await BulkDeleteAsync(await DbContext.Set<MainPriceListServiceEntity>().Where(x => x.Service.Id == serviceId).ToListAsync());

    /// <summary>Rows whose id is stored are overwritten (tracked or not); the others are added.</summary>
    public override Task BulkInsertOrUpdateAsync(List<MainPriceListServiceEntity> entities) => WriteAsync(entities, insertMissing: true);

    /// <summary>Overwrites the stored rows with these ids; ids not stored are skipped.</summary>
    public override Task BulkUpdateAsync(List<MainPriceListServiceEntity> entities) => WriteAsync(entities, insertMissing: false);

    private async Task WriteAsync(List<MainPriceListServiceEntity> entities, bool insertMissing)
    {
        var ids = entities.Select(x => x.Id).ToList();
        var stored = await DbContext.Set<MainPriceListServiceEntity>().IgnoreQueryFilters()
            .Where(x => ids.Contains(x.Id)).ToDictionaryAsync(x => x.Id);
        foreach (var entity in entities)
        {
            if (stored.TryGetValue(entity.Id, out var row))
            {
                CopyValues(DbContext.Entry(row), entity);
            }
            else if (insertMissing)
            {
                DbContext.Add(entity);
            }
        }
        await DbContext.SaveChangesAsync();
    }

    /// <summary>Copies the columns of source into the tracked row, owned copies included.</summary>
    private static void CopyValues(EntityEntry row, object source)
    {
        if (ReferenceEquals(row.Entity, source))
        {
            return;
        }
        row.CurrentValues.SetValues(source);
        foreach (var owned in row.References.Where(r => r.Metadata.TargetEntityType.IsOwned()))
        {
            var value = owned.Metadata.PropertyInfo!.GetValue(source);
            if (owned.TargetEntry == null || value == null)
            {
                owned.CurrentValue = value;
            }
            else
            {
                CopyValues(owned.TargetEntry, value);
            }
        }
    }
}
