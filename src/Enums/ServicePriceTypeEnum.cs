namespace Melteria.Masterdata.Enums;

/// <summary>
/// The kind of a service price. The code names no member, so none is declared here.
/// </summary>
public enum ServicePriceTypeEnum : byte
{
}
