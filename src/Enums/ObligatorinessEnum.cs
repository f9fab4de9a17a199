namespace Melteria.Masterdata.Enums;

/// <summary>
/// How an additional-info type is asked for; 0 means the type is not used.
/// </summary>
public enum ObligatorinessEnum : byte
{
    NotUsed = 0,
    Optional = 1,
    Mandatory = 2,
    Conditional = 3
}
