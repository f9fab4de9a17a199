using System;

namespace Melteria.Masterdata.Args.Category;

public class CreateCategoryArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>A null member leaves the stored value as it is.</summary>
public class UpdateCategoryArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
}

public class CategoryCreateFilteredQueryArgs
{
    /// <summary>Categories with these ids are left out of the query.</summary>
    public List<Guid> NotIncludedIds { get; set; }
}
