/*
 * Holds a plan-service row's copy of its coverage plan. Besides id, code and name, it carries the
 * plan's LockSynchronization flag.
 */
using Melteria.Masterdata.Args.CoveragePlanService;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.CoveragePlanService;

/// <summary>
/// Copy of the plan a service row belongs to, with the plan's synchronization lock.
/// </summary>
public class CoveragePlanValueObject : ValueObject
{
    public Guid Id { get; internal set; }
    public string? Code { get; internal set; }
    public string? Name { get; internal set; }
    public bool LockSynchronization { get; internal set; }

    private CoveragePlanValueObject()
    {
    }

    public static CoveragePlanValueObject Create(CreateUpdateCoveragePlanValueObjectArgs args)
    {
        return new CoveragePlanValueObject { Id = args.Id, Code = args.Code, Name = args.Name, LockSynchronization = args.LockSynchronization };
    }

    /// <summary>
    /// LockSynchronization is part of equality, so flipping the lock yields a different value even
    /// when id, code and name stay the same.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Id;
        yield return Code;
        yield return Name;
        yield return LockSynchronization;
    }
}
