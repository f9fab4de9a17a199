namespace Melteria.Masterdata.Localization;

/// <summary>
/// Marker type of the module's texts, kept in MasterdataResource.resx beside it.
/// </summary>
public class MasterdataResource
{
}
