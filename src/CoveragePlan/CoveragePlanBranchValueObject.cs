/*
 * Holds a coverage plan's copy of a branch. Outside code builds it through Create, while the
 * internal setters let the repository rewrite the code, name and active flag in place.
 */
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.CoveragePlan;

/// <summary>
/// Copy of a branch the plan is offered in.
/// </summary>
public class CoveragePlanBranchValueObject : ValueObject
{
    public Guid BranchId { get; internal set; }
    public string? BranchCode { get; internal set; }
    public string? BranchName { get; internal set; }
    public bool Active { get; internal set; }

    private CoveragePlanBranchValueObject()
    {
    }

    public static CoveragePlanBranchValueObject Create(Guid branchId, string branchCode, string branchName, bool active)
    {
        return new CoveragePlanBranchValueObject { BranchId = branchId, BranchCode = branchCode, BranchName = branchName, Active = active };
    }

    /// <summary>
    /// Equality takes in all four values, so two copies that differ only in their Active flag are
    /// different values.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return BranchName;
        yield return Active;
    }
}
