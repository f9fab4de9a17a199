/*
 * Service type lookup entry made of a byte id and a name. Instances are created only via Create.
 */
using Volo.Abp.Domain.Entities;
namespace Melteria.Masterdata.EnumEntity;
public class ServiceTypeEnumEntity : Entity<byte>
{
    public string Name { get; internal set; }


    /// <summary>
    /// Constructs an instance without setting Name.
    /// </summary>
    private ServiceTypeEnumEntity() { }
    private ServiceTypeEnumEntity(byte id, string name) : base(id)
    {
        Id = id;
        Name = name;
    }

    public static ServiceTypeEnumEntity Create(byte id, string name)
        => new ServiceTypeEnumEntity(id, name);
}
