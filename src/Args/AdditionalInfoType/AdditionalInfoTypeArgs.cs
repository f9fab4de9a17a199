/*
 * Argument shapes for additional-info types: a name, an optional validation regex and five
 * obligatoriness levels, one per kind of owner, plus a query filter by owner code. Create takes
 * every level as a value.
 */
using System;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.AdditionalInfoType;

public class CreateAdditionalInfoTypeArgs
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string? ValidationRegex { get; set; }
    public ObligatorinessEnum UserObligatoriness { get; set; }
    public ObligatorinessEnum PatientObligatoriness { get; set; }
    public ObligatorinessEnum BranchObligatoriness { get; set; }
    public ObligatorinessEnum RegisterationObligatoriness { get; set; }
    public ObligatorinessEnum ProviderObligatoriness { get; set; }
}

/// <summary>A null field keeps the stored value.</summary>
public class UpdateAdditionalInfoTypeArgs
{
    public string? Name { get; set; }
    public string? ValidationRegex { get; set; }
    /// <summary>
    /// Each level is nullable on its own, so an update with only PatientObligatoriness set changes
    /// that level alone.
    /// </summary>
    public ObligatorinessEnum? UserObligatoriness { get; set; }
    public ObligatorinessEnum? PatientObligatoriness { get; set; }
    public ObligatorinessEnum? BranchObligatoriness { get; set; }
    public ObligatorinessEnum? RegisterationObligatoriness { get; set; }
    public ObligatorinessEnum? ProviderObligatoriness { get; set; }
}

/// <summary>EntityType is the owner code: "U", "P", "B", "R" or "I".</summary>
public class AdditionalInfoTypeCreateFilteredQueryArgs
{
    public string? EntityType { get; set; }
}
