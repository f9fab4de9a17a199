// Stands in for the unserved ABP package Volo.Abp.MultiTenancy.
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.MultiTenancy;

public interface IMultiTenant
{
    Guid? TenantId { get; }
}

public interface ICurrentTenant
{
    Guid? Id { get; }
    IDisposable Change(Guid? id, string? name = null);
}

/// <summary>The tenant of the current async flow; null is the host.</summary>
public class CurrentTenant : ICurrentTenant, ISingletonDependency
{
    private static readonly AsyncLocal<Guid?> Current = new();

    internal static Guid? AmbientId => Current.Value;

    public Guid? Id => Current.Value;

    public IDisposable Change(Guid? id, string? name = null)
    {
        var parent = Current.Value;
        Current.Value = id;
        return new Restore(() => Current.Value = parent);
    }

    private sealed class Restore(Action action) : IDisposable
    {
        public void Dispose() => action();
    }
}
