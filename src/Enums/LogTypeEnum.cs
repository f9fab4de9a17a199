/*
 * Byte-backed kind of a log entry, numbered 1 to 7.
 */
namespace Melteria.Masterdata.Enums;

public enum LogTypeEnum : byte
{
    Add = 1,
    Update = 2,
    Delete = 3,
    Activate = 4,
    ErpLog = 5,
    lock_synchronization = 6,
    UserLog = 7
}
