// Stands in for the unserved ABP package Volo.Abp.Ddd.Domain (entities and aggregate roots).
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Domain.Entities;

public interface IEntity
{
    object?[] GetKeys();
}

public interface IEntity<TKey> : IEntity
{
    TKey Id { get; }
}

public abstract class Entity : IEntity
{
    /// <summary>A multi-tenant entity belongs to the tenant current when it is created.</summary>
    protected Entity()
    {
        if (this is IMultiTenant && CurrentTenant.AmbientId is { } tenantId)
        {
            GetType().GetProperty(nameof(IMultiTenant.TenantId))?.SetValue(this, tenantId);
        }
    }

    public abstract object?[] GetKeys();
}

public abstract class Entity<TKey> : Entity, IEntity<TKey>
{
    public virtual TKey Id { get; protected set; } = default!;

    protected Entity() { }

    protected Entity(TKey id) => Id = id;

    public override object?[] GetKeys() => new object?[] { Id };
}

public interface IAggregateRoot : IEntity { }

/// <summary>
/// This AggregateRoot has no ConcurrencyStamp and no lists of local or distributed events, both of
/// which ABP's AggregateRoot carries.
/// </summary>
public abstract class AggregateRoot<TKey> : Entity<TKey>, IAggregateRoot, IHasExtraProperties
{
    public virtual ExtraPropertyDictionary ExtraProperties { get; protected set; } = new();

    protected AggregateRoot() { }

    protected AggregateRoot(TKey id) : base(id) { }
}

public class EntityNotFoundException : Exception
{
    public Type EntityType { get; }
    public object? Id { get; }

    public EntityNotFoundException(Type entityType, object? id)
        : base($"There is no such an entity. Entity type: {entityType.FullName}, id: {id}")
    {
        EntityType = entityType;
        Id = id;
    }
}
