/*
 * Stores one log-action lookup value as a byte key plus a name. The private constructors leave
 * Create as the only public way to build one.
 */
using Volo.Abp.Domain.Entities;
namespace Melteria.Masterdata.EnumEntity;
public class MainPriceListLogActionEnumEntity : Entity<byte>
{
    public string Name { get; internal set; }


    /// <summary>
    /// No-argument form with Name left unset.
    /// </summary>
    private MainPriceListLogActionEnumEntity() { }
    private MainPriceListLogActionEnumEntity(byte id, string name) : base(id)
    {
        Id = id;
        Name = name;
    }

    public static MainPriceListLogActionEnumEntity Create(byte id, string name)
        => new MainPriceListLogActionEnumEntity(id, name);


}
