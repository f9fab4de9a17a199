/*
 * Create, update and filter shapes for identity types. Unlike several sibling create shapes,
 * SecondaryLanguageName and Description are non-nullable here.
 */
using System;

namespace Melteria.Masterdata.Args.IdentityType;

public class CreateIdentityTypeArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string SecondaryLanguageName { get; set; }
    public string Description { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>A null member keeps the stored value.</summary>
public class UpdateIdentityTypeArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
}

/// <summary>A null member applies no filter.</summary>
public class IdentityTypeCreateFilteredQueryArgs
{
    /// <summary>
    /// With SearchKey null and IsActive set, the query filters on the active flag alone.
    /// </summary>
    public string? SearchKey { get; set; }
    public bool? IsActive { get; set; }
}
