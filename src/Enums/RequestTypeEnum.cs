namespace Melteria.Masterdata.Enums;

/// <summary>The kind of request a handler assignment is for; the code names no member.</summary>
public enum RequestTypeEnum : byte
{
}
