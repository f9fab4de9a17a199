namespace Melteria.Masterdata.Enums;

/// <summary>
/// The report stage a service's report must reach (the service's ReportLevel).
/// </summary>
public enum ReportStatusEnum : byte
{
    Reported = 1,
    Verified = 2
}
