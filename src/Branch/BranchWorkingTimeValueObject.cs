/*
 * Holds one working time entry for a branch: a day number with start and end times, stamped with
 * the branch's Id and Code. The class is sealed, and Create stores the values as given.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Branch;

public sealed class BranchWorkingTimeValueObject : ValueObject
{
    public Guid BranchId { get; internal set; }
    public string BranchCode { get; internal set; } = default!;
    public byte Day { get; internal set; }
    public TimeSpan Start { get; internal set; }
    public TimeSpan End { get; internal set; }

    private BranchWorkingTimeValueObject()
    {
    }

    public static BranchWorkingTimeValueObject Create(Guid branchId, string branchCode, byte day, TimeSpan start, TimeSpan end)
    {
        return new BranchWorkingTimeValueObject
        {
            BranchId = branchId,
            BranchCode = branchCode,
            Day = day,
            Start = start,
            End = end
        };
    }

    /// <summary>
    /// All five values take part in value equality, so two entries on the same day with different
    /// hours are distinct.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return Day;
        yield return Start;
        yield return End;
    }
}
