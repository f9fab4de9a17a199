using System;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.AdditionalInfo;

/// <summary>
/// One additional-info value given for a branch or a provider.
/// </summary>
public class AdditionalInfoValueObjectArgs
{
    public Guid AdditionalInfoTypeId { get; set; }
    public string? AdditionalInfoTypeName { get; set; }
    public string? AdditionalInfoValue { get; set; }
    public string? ValidationRegex { get; set; }
    public ObligatorinessEnum Obligatoriness { get; set; }
}

/// <summary>
/// What AdditionalInfoManager's update changes on an additional-info type, to be pushed into the
/// copies that branches and providers keep.
/// </summary>
public class UpdateAdditionalInfoValueObjectArgs
{
    public Guid AdditionalInfoTypeId { get; set; }
    public string? AdditionalInfoTypeName { get; set; }
    public string? ValidationRegex { get; set; }
    public ObligatorinessEnum Obligatoriness { get; set; }
}
