using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.CoveragePlan;

/// <summary>
/// Copy of the plan's currency. The change log reads its Id by name.
/// </summary>
public class CoveragePlanCurrencyValueObject : ValueObject
{
    public Guid Id { get; internal set; }
    public string? Code { get; internal set; }
    public string? Name { get; internal set; }

    private CoveragePlanCurrencyValueObject()
    {
    }

    public static CoveragePlanCurrencyValueObject Create(Guid id, string code, string name)
    {
        return new CoveragePlanCurrencyValueObject { Id = id, Code = code, Name = name };
    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Id;
        yield return Code;
        yield return Name;
    }
}
