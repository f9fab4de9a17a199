/*
 * Holds the masterdata connection string name, plus a settable table prefix and schema.
 */
namespace Melteria.Masterdata;

public static class MasterdataDbProperties
{
    public const string ConnectionStringName = "Masterdata";
    public static string DbTablePrefix { get; set; } = "Masterdata";
    public static string? DbSchema { get; set; } = null;
}
