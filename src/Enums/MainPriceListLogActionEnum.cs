/*
 * Byte-backed actions a price-list audit entry records, numbered 1 to 11 without gaps.
 */
namespace Melteria.Masterdata.Enums;

public enum MainPriceListLogActionEnum : byte
{
    Activated = 1,
    Inactivated = 2,
    Updated = 3,
    ServiceAdded = 4,
    ServiceRemoved = 5,
    ServicesUploaded = 6,
    PriceChanged = 7,
    DepositChanged = 8,
    ReferencePriceChanged = 9,
    RaiseApplied = 10,
    DiscountApplied = 11
}
