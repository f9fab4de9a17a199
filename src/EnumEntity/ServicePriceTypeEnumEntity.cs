/*
 * Service price type lookup value made of a byte identifier and a name. Both are assigned once,
 * through the static Create method.
 */
using Volo.Abp.Domain.Entities;
namespace Melteria.Masterdata.EnumEntity;

public class ServicePriceTypeEnumEntity : Entity<byte>
{

    public string Name { get; internal set; }


    /// <summary>
    /// Argument-free constructor; Name remains unset.
    /// </summary>
    private ServicePriceTypeEnumEntity() { }
    private ServicePriceTypeEnumEntity(byte id, string name) : base(id)
    {
        Id = id;
        Name = name;
    }

    public static ServicePriceTypeEnumEntity Create(byte id, string name)
        => new ServicePriceTypeEnumEntity(id, name);

}
