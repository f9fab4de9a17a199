using Melteria.Masterdata.Args.MainPriceListService;
using Melteria.Masterdata.MainPriceListService;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreMainPriceListServiceRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, MainPriceListServiceEntity, Guid>(dbContext), IMainPriceListServiceRepository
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
    public Task BulkInsertOrUpdateAsync(List<MainPriceListServiceEntity> entities) => WriteAsync(entities, insertMissing: true);

    public async Task BulkInsertAsync(List<MainPriceListServiceEntity> entities)
    {
        await DbContext.Set<MainPriceListServiceEntity>().AddRangeAsync(entities);
        await DbContext.SaveChangesAsync();
    }

    /// <summary>Overwrites the stored rows with these ids; ids not stored are skipped.</summary>
    public Task BulkUpdateAsync(List<MainPriceListServiceEntity> entities) => WriteAsync(entities, insertMissing: false);

    /// <summary>Hard delete by id, whether the given rows are tracked or not.</summary>
    public async Task BulkDeleteAsync(List<MainPriceListServiceEntity> entities)
    {
        var stored = await LoadAsync(entities);
        DbContext.RemoveRange(entities.Where(x => stored.ContainsKey(x.Id)).Select(x => stored[x.Id]));
        await DbContext.SaveChangesAsync();
    }

    private async Task WriteAsync(List<MainPriceListServiceEntity> entities, bool insertMissing)
    {
        var stored = await LoadAsync(entities);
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

    /// <summary>The stored rows with the given ids, as the context tracks them (soft-deleted ones too).</summary>
    private async Task<Dictionary<Guid, MainPriceListServiceEntity>> LoadAsync(List<MainPriceListServiceEntity> entities)
    {
        var ids = entities.Select(x => x.Id).ToList();
        return await DbContext.Set<MainPriceListServiceEntity>().IgnoreQueryFilters()
            .Where(x => ids.Contains(x.Id)).ToDictionaryAsync(x => x.Id);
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
