using System;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.AdditionalInfo;

/// <summary>EntityTypeId is the owner's id; EntityType its code ("U", "P", "B", "R" or "I").</summary>
public class CreateAdditionalInfoArgs
{
    public Guid Id { get; set; }
    public string AdditionalInfoValue { get; set; }
    public Guid EntityTypeId { get; set; }
    public string EntityType { get; set; }
    public Guid AdditionalInfoTypeId { get; set; }
    public string AdditionalInfoTypeName { get; set; }
    public string? ValidationRegex { get; set; }
    public ObligatorinessEnum Obligatoriness { get; set; }
}

/// <summary>
/// A null name or regex keeps the stored one; the obligatoriness of the value's owner code is
/// always applied.
/// </summary>
public class UpdateAdditionalInfoArgs
{
    public string? AdditionalInfoTypeName { get; set; }
    public string? ValidationRegex { get; set; }
    public ObligatorinessEnum UserObligatoriness { get; set; }
    public ObligatorinessEnum PatientObligatoriness { get; set; }
    public ObligatorinessEnum BranchObligatoriness { get; set; }
    public ObligatorinessEnum RegisterationObligatoriness { get; set; }
    public ObligatorinessEnum ProviderObligatoriness { get; set; }
}
