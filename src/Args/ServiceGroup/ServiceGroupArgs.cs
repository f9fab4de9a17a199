using System;

namespace Melteria.Masterdata.Args.ServiceGroup;

public class CreateServiceGroupArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>A null member leaves the stored value as it is.</summary>
public class UpdateServiceGroupArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
}

public class ServiceGroupCreateFilteredQueryArgs
{
    /// <summary>Which fields Q is searched in: "code", "name" or both (for example "codeAndName").</summary>
    public string? SearchBy { get; set; }
    public string Q { get; set; }
}
