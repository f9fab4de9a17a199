// Stands in for the unserved ABP packages Volo.Abp.Users / Volo.Abp.Security (the current user).
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Users;

public interface ICurrentUser
{
    Guid? Id { get; }
    string? UserName { get; }
}

/// <summary>The user of the current async flow, set by the host (or a test) with Change.</summary>
public class CurrentUser : ICurrentUser, ISingletonDependency
{
    private static readonly AsyncLocal<(Guid? Id, string? UserName)> Current = new();

    public Guid? Id => Current.Value.Id;
    public string? UserName => Current.Value.UserName;

    public IDisposable Change(Guid? id, string? userName)
    {
        var parent = Current.Value;
        Current.Value = (id, userName);
        return new Restore(() => Current.Value = parent);
    }

    private sealed class Restore(Action action) : IDisposable
    {
        public void Dispose() => action();
    }
}
