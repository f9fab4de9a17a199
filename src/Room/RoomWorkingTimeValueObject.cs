/*
 * Describes one working interval of a room on a given day, carrying the room's id and code. Two
 * values are equal only when all five fields match.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Room;

public sealed class RoomWorkingTimeValueObject : ValueObject
{
    public Guid RoomId { get; internal set; }
    /// <summary>
    /// The room code is copied when the value is created.
    /// </summary>
    public string RoomCode { get; internal set; }
    /// <summary>
    /// Values are stored as given: Create does not check the Day range or whether Start comes
    /// before End.
    /// </summary>
    public byte Day { get; internal set; }
    public TimeSpan Start { get; internal set; }
    public TimeSpan End { get; internal set; }

    private RoomWorkingTimeValueObject()
    { }

    public static RoomWorkingTimeValueObject Create(
        Guid roomId,
        string roomCode,
        byte day,
        TimeSpan start,
        TimeSpan end)

    {
        return new RoomWorkingTimeValueObject
        {
            RoomId = roomId,
            RoomCode = roomCode,
            Day = day,
            Start = start,
            End = end
        };
    }
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return RoomId;
        yield return RoomCode;
        yield return Day;
        yield return Start;
        yield return End;
    }
}
