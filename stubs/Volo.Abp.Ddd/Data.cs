// Stands in for the unserved ABP package Volo.Abp.Data (extra properties and data seeding).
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
