// Stands in for the unserved ABP package Volo.Abp.Data (extra properties and data seeding).
using Volo.Abp.DependencyInjection;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Data;

public class ExtraPropertyDictionary : Dictionary<string, object?>
{
}

public interface IHasExtraProperties
{
    ExtraPropertyDictionary ExtraProperties { get; }
}

public static class HasExtraPropertiesExtensions
{
    public static TSource SetProperty<TSource>(this TSource source, string name, object? value)
        where TSource : IHasExtraProperties
    {
        source.ExtraProperties[name] = value;
        return source;
    }

    public static object? GetProperty(this IHasExtraProperties source, string name)
        => source.ExtraProperties.TryGetValue(name, out var value) ? value : null;
}

public class DataSeedContext
{
    public Guid? TenantId { get; set; }

    public DataSeedContext(Guid? tenantId = null) => TenantId = tenantId;
}

public interface IDataSeedContributor
{
    Task SeedAsync(DataSeedContext context);
}

public interface IDataSeeder
{
    Task SeedAsync(DataSeedContext context);
}

/// <summary>Runs every registered contributor in the tenant of the context.</summary>
public class DataSeeder(IEnumerable<IDataSeedContributor> contributors, ICurrentTenant currentTenant) : IDataSeeder, ITransientDependency
{
    /// <summary>
    /// This stub runs the contributors with no unit of work around them, while ABP's DataSeeder
    /// runs its seeding inside one.
    /// </summary>
    public async Task SeedAsync(DataSeedContext context)
    {
        using (currentTenant.Change(context.TenantId))
        {
            foreach (var contributor in contributors)
            {
                await contributor.SeedAsync(context);
            }
        }
    }
}
