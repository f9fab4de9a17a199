using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// The module's database. Each entity is mapped by an IEntityTypeConfiguration in this folder;
/// its table is named DbTablePrefix + the entity's name, in DbSchema.
/// </summary>
public class MasterdataDbContext : AbpDbContext<MasterdataDbContext>
{
    public MasterdataDbContext(DbContextOptions<MasterdataDbContext> options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);
        builder.ApplyConfigurationsFromAssembly(typeof(MasterdataDbContext).Assembly);
        foreach (var entityType in builder.Model.GetEntityTypes().Where(t => !t.IsOwned()).ToList())
        {
            var name = entityType.ClrType.Name;
            name = name.EndsWith("Entity") && name != "Entity" ? name[..^"Entity".Length] : name;
            builder.Entity(entityType.ClrType).ToTable(MasterdataDbProperties.DbTablePrefix + name, MasterdataDbProperties.DbSchema);
        }
    }
}
