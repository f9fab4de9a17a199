/*
 * Byte-backed gender; no member is 0, so default(GenderEnum) names neither.
 */
namespace Melteria.Masterdata.Enums;

public enum GenderEnum : byte
{
    Male = 1,
    Female = 2
}
