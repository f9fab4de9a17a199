// Stands in for the unserved ABP package Volo.Abp.Ddd.Domain (value objects).
namespace Volo.Abp.Domain.Values;

/// <summary>Two value objects of one type are equal when their atomic values are.</summary>
public abstract class ValueObject
{
    protected abstract IEnumerable<object> GetAtomicValues();

    public bool ValueEquals(object? obj)
        => obj is not null && obj.GetType() == GetType()
           && GetAtomicValues().SequenceEqual(((ValueObject)obj).GetAtomicValues());

    public override bool Equals(object? obj) => ValueEquals(obj);

    public override int GetHashCode()
        => GetAtomicValues().Aggregate(0, (hash, value) => HashCode.Combine(hash, value));
}
