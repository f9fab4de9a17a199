/*
 * Holds one real router address for a branch together with the branch's Id and Code. The private
 * constructor leaves Create as the only way to build one from outside.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Branch;

public class BranchPacsRouterRealIPValueObject : ValueObject
{
    public Guid BranchId { get; internal set; }
    public string BranchCode { get; internal set; } = default!;
    public string PacsRouterRealIP { get; internal set; } = default!;

    private BranchPacsRouterRealIPValueObject()
    {
    }

    public static BranchPacsRouterRealIPValueObject Create(Guid branchId, string branchCode, string pacsRouterRealIP)
    {
        return new BranchPacsRouterRealIPValueObject
        {
            BranchId = branchId,
            BranchCode = branchCode,
            PacsRouterRealIP = pacsRouterRealIP
        };
    }

    /// <summary>
    /// The branch's Id and code together with the address decide value equality.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return PacsRouterRealIP;
    }
}
