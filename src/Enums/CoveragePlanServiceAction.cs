/*
 * Byte-backed actions on a plan's price list, numbered 1 to 3.
 */
namespace Melteria.Masterdata.Enums;

public enum CoveragePlanServiceAction : byte
{
    AddPriceList = 1,
    DeletePriceList = 2,
    UpdatePriceList = 3
}
