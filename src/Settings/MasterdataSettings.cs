/*
 * Setting name constants, each built by prefixing the group name, so StorageProvider is
 * "Masterdata.StorageProvider".
 */
namespace Melteria.Masterdata.Settings;

public static class MasterdataSettings
{
    public const string GroupName = "Masterdata";

    //Providers:
    public const string StorageProvider = GroupName + ".StorageProvider";
    public const string MobileNumberRegex = GroupName + ".MobileNumberRegex";
}
