/*
 * Links one physician user and a display name to a room, as a value compared field by field.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Room;

public class RoomPerformingPhysicianValueObject : ValueObject
{
    public Guid RoomId { get; internal set; }
    public Guid UserId { get; internal set; }
    public string UserFullName { get; internal set; }
    public static RoomPerformingPhysicianValueObject Create(
        Guid roomId,
        Guid userId,
        string userFullName)

    {
        return new RoomPerformingPhysicianValueObject
        {
            RoomId = roomId,
            UserId = userId,
            UserFullName = userFullName
        };
    }
    /// <summary>
    /// The full name is part of equality, so the same user with a changed name counts as a
    /// different value.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return RoomId;
        yield return UserId;
        yield return UserFullName;
    }
}
