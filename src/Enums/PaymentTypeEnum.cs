/*
 * Byte-backed payment type; PerStudy, numbered 1, is its only member.
 */
namespace Melteria.Masterdata.Enums;

public enum PaymentTypeEnum : byte
{
    PerStudy = 1
}
