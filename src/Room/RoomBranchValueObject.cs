/*
 * Keeps a copy of a room's branch as id, code and name, compared on all three values. Create is
 * the only way to build one outside the class.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Room;

public class RoomBranchValueObject : ValueObject
{
    public Guid BranchId { get; internal set; }
    public string BranchCode { get; internal set; }
    public string BranchName { get; internal set; }
    private RoomBranchValueObject()
    { }
    public static RoomBranchValueObject Create(
        Guid branchId,
        string branchCode,
        string branchName)

    {
        return new RoomBranchValueObject
        {
            BranchId = branchId,
            BranchCode = branchCode,
            BranchName = branchName,
        };
    }
    /// <summary>
    /// Code and name take part in equality, so a branch whose name changed gives an unequal value
    /// even with the same id.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return BranchName;
    }
}
