/*
 * Lookup row with a byte key and a display name. Instances are built only through Create, which
 * sets both values.
 */
using Volo.Abp.Domain.Entities;
namespace Melteria.Masterdata.EnumEntity;
public class GenderEnumEntity : Entity<byte>
{
    public string Name { get; internal set; }


    /// <summary>
    /// The parameterless constructor leaves Name unset.
    /// </summary>
    private GenderEnumEntity() { }
    private GenderEnumEntity(byte id, string name) : base(id)
    {
        Id = id;
        Name = name;
    }

    public static GenderEnumEntity Create(byte id, string name)
        => new GenderEnumEntity(id, name);


}
