using System.Globalization;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Volo.Abp.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// The module's database. Each entity is mapped by an IEntityTypeConfiguration in this folder;
/// its table is named DbTablePrefix + the entity's name, in DbSchema.
/// </summary>
public class MasterdataDbContext : AbpDbContext<MasterdataDbContext>
{
    /// <summary>
    /// Keeps an amount as the exact text of the decimal: SQLite's default text adds ".0", so 10 would
    /// read back as 10.0, and the managers' UpdateAsync, which compare ToString() values, would log it as changed.
    /// </summary>
    internal static readonly ValueConverter<decimal, string> ExactDecimalText =
        new(x => x.ToString(CultureInfo.InvariantCulture), x => decimal.Parse(x, CultureInfo.InvariantCulture));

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
