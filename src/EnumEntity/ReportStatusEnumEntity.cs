/*
 * Lookup row with a byte id and a display name for report statuses. Callers obtain instances
 * through Create.
 */
using Volo.Abp.Domain.Entities;
namespace Melteria.Masterdata.EnumEntity;
public class ReportStatusEnumEntity : Entity<byte>
{
    public string Name { get; internal set; }


    /// <summary>
    /// Builds an instance with Name left unset.
    /// </summary>
    private ReportStatusEnumEntity() { }
    private ReportStatusEnumEntity(byte id, string name) : base(id)
    {
        Id = id;
        Name = name;
    }

    public static ReportStatusEnumEntity Create(byte id, string name)
        => new ReportStatusEnumEntity(id, name);
}
