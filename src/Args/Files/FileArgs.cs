/*
 * Argument shapes for stored-file records: create with path, original name, content type and an
 * optional code and description; update with each field nullable. A query filter covers the same
 * text fields plus a creation-time range.
 */
using System;

namespace Melteria.Masterdata.Args.Files;

public class CreateFileArgs
{
    public Guid Id { get; set; }
    public string? Code { get; set; }
    public string FilePath { get; set; }
    public string OriginalName { get; set; }
    public string ContentType { get; set; }
    public string? Description { get; set; }
}

/// <summary>A null field keeps the stored value.</summary>
public class UpdateFileArgs
{
    public string? FilePath { get; set; }
    public string? OriginalName { get; set; }
    public string? ContentType { get; set; }
    public string? Description { get; set; }
    public string? Code { get; set; }
}

/// <summary>Each filter applies only when set; the creation-time bounds are inclusive.</summary>
public class FileCreateFilteredQueryArgs
{
    /// <summary>
    /// Either bound can stand alone: DatetimeFrom set with DatetimeTo null matches every file
    /// created at or after DatetimeFrom.
    /// </summary>
    public DateTime? DatetimeFrom { get; set; }
    public DateTime? DatetimeTo { get; set; }
    public string? FilePath { get; set; }
    public string? OriginalName { get; set; }
    public string? ContentType { get; set; }
    public string? Code { get; set; }
    public string? Description { get; set; }
}
