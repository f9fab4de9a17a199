namespace Melteria.Masterdata.Enums;

/// <summary>
/// The type of a provider's extra input field; the code names no member yet.
/// </summary>
public enum InputTypeEnum : byte
{
}
