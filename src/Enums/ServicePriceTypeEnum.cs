namespace Melteria.Masterdata.Enums;

/// <summary>
/// The kind of a service price; the seeder fills its lookup from these byte values.
/// </summary>
public enum ServicePriceTypeEnum : byte
{
    Fixed = 1,
    Percentage = 2
}
