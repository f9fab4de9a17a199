/*
 * Value object recording the room a modality is placed in. It is built only through Create from
 * shared ValueObjectArgs and compared by room id, code and name.
 */
using Melteria.Masterdata.Args.Shared;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Modality;
public sealed class ModalityRoomValueObject : ValueObject
{
    public Guid RoomId { get; internal set; }
    public string? RoomCode { get; internal set; }
    public string? RoomName { get; internal set; }

    private ModalityRoomValueObject() { }

    public static ModalityRoomValueObject Create(ValueObjectArgs args)
    {
        return new ModalityRoomValueObject
        {
            RoomId = args.Id,
            RoomCode = args.Code,
            RoomName = args.Name
        };
    }

    /// <summary>
    /// Code and name take part in equality, so the same RoomId with a renamed room counts as a
    /// different value.
    /// </summary>
    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return RoomId;
        yield return RoomCode;
        yield return RoomName;
    }
}
