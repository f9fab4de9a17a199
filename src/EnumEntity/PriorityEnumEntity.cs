/*
 * Priority lookup row made of a byte id and a name. It can only be instantiated through the static
 * Create factory.
 */
using Volo.Abp.Domain.Entities;
namespace Melteria.Masterdata.EnumEntity;
public class PriorityEnumEntity : Entity<byte>
{
    public string Name { get; internal set; }


    /// <summary>
    /// Name stays unset here.
    /// </summary>
    private PriorityEnumEntity() { }
    private PriorityEnumEntity(byte id, string name) : base(id)
    {
        Id = id;
        Name = name;
    }

    public static PriorityEnumEntity Create(byte id, string name)
        => new PriorityEnumEntity(id, name);


}
