namespace Melteria.Masterdata.Enums;

/// <summary>The kind of handler a request type is assigned to; the code names no member.</summary>
public enum RequestHandlerTypeEnum : byte
{
}
