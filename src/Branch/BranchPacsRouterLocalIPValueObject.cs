/*
 * Holds one local router address for a branch, with the branch's Id and Code, as an ABP value
 * object that can only be created through Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Branch;

public class BranchPacsRouterLocalIPValueObject : ValueObject
{
    public Guid BranchId { get; internal set; }
    public string BranchCode { get; internal set; } = default!;
    public string PacsRouterLocalIP { get; internal set; } = default!;

    private BranchPacsRouterLocalIPValueObject()
    {
    }

    public static BranchPacsRouterLocalIPValueObject Create(Guid branchId, string branchCode, string pacsRouterLocalIP)
    {
        return new BranchPacsRouterLocalIPValueObject
        {
            BranchId = branchId,
            BranchCode = branchCode,
            PacsRouterLocalIP = pacsRouterLocalIP
        };
    }

    /// <summary>
    /// Equality covers all three values, so the same address under another branch or code counts as
    /// a different value.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return PacsRouterLocalIP;
    }
}
