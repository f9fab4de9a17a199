using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// The bulk writes that several repositories declare; each saves at once. A bulk delete removes
/// the rows for real, found by id, so the entities may be detached copies and their ids may be
/// inserted again.
/// </summary>
public abstract class EfCoreBulkRepository<TEntity>(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, TEntity, Guid>(dbContext)
    where TEntity : class, IEntity<Guid>
{
    public Task BulkInsertAsync(List<TEntity> entities) => InsertManyAsync(entities);

    public virtual Task BulkUpdateAsync(List<TEntity> entities) => UpdateManyAsync(entities);

    /// <summary>Rows whose id is stored (deleted ones too) are updated, the others inserted.</summary>
    public virtual async Task BulkInsertOrUpdateAsync(List<TEntity> entities)
    {
        var ids = entities.Select(x => x.Id).ToList();
        var stored = await DbContext.Set<TEntity>().IgnoreQueryFilters().Where(x => ids.Contains(x.Id)).Select(x => x.Id).ToListAsync();
        foreach (var entity in entities.Where(x => DbContext.Entry(x).State == EntityState.Detached))
        {
            if (stored.Contains(entity.Id)) DbContext.Update(entity); else DbContext.Add(entity);
        }
        await DbContext.SaveChangesAsync();
    }

    public async Task BulkDeleteAsync(List<TEntity> entities)
    {
        var ids = entities.Select(x => x.Id).ToList();
        DbContext.RemoveRange(await DbContext.Set<TEntity>().IgnoreQueryFilters().Where(x => ids.Contains(x.Id)).ToListAsync());
        await DbContext.SaveChangesAsync();
    }
}
