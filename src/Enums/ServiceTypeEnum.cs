/*
 * Service or Exam, kept in a byte; 0 names neither member.
 */
namespace Melteria.Masterdata.Enums;

public enum ServiceTypeEnum : byte
{
    Service = 1,
    Exam = 2
}
