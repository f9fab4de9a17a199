/*
 * Create, update and filter shapes for classifications. Create takes every field, while update and
 * filter make each one nullable.
 */
using System;

namespace Melteria.Masterdata.Args.Classification;

public class CreateClassificationArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>A null member leaves the stored value as it is.</summary>
public class UpdateClassificationArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
}

/// <summary>A null member applies no filter.</summary>
public class ClassificationCreateFilteredQueryArgs
{
    /// <summary>
    /// The three criteria can be combined; setting only IsActive = true filters on the active flag
    /// alone.
    /// </summary>
    public string? Name { get; set; }
    public string? Code { get; set; }
    public bool? IsActive { get; set; }
}
