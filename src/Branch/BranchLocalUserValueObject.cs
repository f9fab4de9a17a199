/*
 * Holds one user tied to a branch, carrying the branch's Id and Code plus the user's Id and name,
 * as an ABP value object built only through Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Branch;

public class BranchLocalUserValueObject : ValueObject
{
    public Guid BranchId { get; internal set; }
    public string BranchCode { get; internal set; } = default!;
    public Guid UserId { get; internal set; }
    public string UserName { get; internal set; } = default!;

    private BranchLocalUserValueObject()
    {
    }

    public static BranchLocalUserValueObject Create(Guid branchId, string branchCode, Guid userId, string userName)
    {
        return new BranchLocalUserValueObject
        {
            BranchId = branchId,
            BranchCode = branchCode,
            UserId = userId,
            UserName = userName
        };
    }

    /// <summary>
    /// Lists the four values ABP compares when checking two of these for value equality, so a
    /// changed user name gives a different value.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return UserId;
        yield return UserName;
    }
}
