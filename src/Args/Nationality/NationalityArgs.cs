/*
 * Create and update shapes for nationalities: code, name, secondary-language name, description and
 * active flag. Every field is non-nullable on create; update makes all five nullable.
 */
using System;

namespace Melteria.Masterdata.Args.Nationality;

public class CreateNationalityArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string SecondaryLanguageName { get; set; }
    public string Description { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>A null member keeps the stored value.</summary>
public class UpdateNationalityArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
}
