using System;

namespace Melteria.Masterdata.Args.ProviderCategory;

public class CreateProviderCategoryArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>A null member leaves the stored value as it is.</summary>
public class UpdateProviderCategoryArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
}

public class ProviderCategoryCreateFilteredQueryArgs
{
    /// <summary>Which fields Q is searched in: "code", "name" or both (for example "codeAndName").</summary>
    public string? SearchBy { get; set; }
    public string Q { get; set; }
}
