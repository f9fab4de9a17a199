/*
 * Byte-keyed lookup entry holding only a name. Outside code cannot call either constructor, so it
 * builds instances through Create.
 */
using Volo.Abp.Domain.Entities;
namespace Melteria.Masterdata.EnumEntity;
public class ObligatorinessEnumEntity : Entity<byte>
{
    public string Name { get; internal set; }


    /// <summary>
    /// Leaves Name unset when used.
    /// </summary>
    private ObligatorinessEnumEntity() { }
    private ObligatorinessEnumEntity(byte id, string name) : base(id)
    {
        Id = id;
        Name = name;
    }

    public static ObligatorinessEnumEntity Create(byte id, string name)
        => new ObligatorinessEnumEntity(id, name);


}
