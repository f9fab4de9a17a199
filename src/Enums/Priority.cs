namespace Melteria.Masterdata.Enums;

/// <summary>A coverage plan's priority; the seeder fills its lookup from these byte values.</summary>
public enum Priority : byte
{
    Low = 1,
    Normal = 2,
    High = 3
}
