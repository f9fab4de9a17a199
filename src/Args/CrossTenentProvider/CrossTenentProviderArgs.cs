/*
 * Create and update shapes for a provider tied to another tenant through CrossTenantId and named
 * in Arabic and English. On update every field, the tenant id included, is nullable.
 */
using System;

namespace Melteria.Masterdata.Args.CrossTenentProvider;

public class CreateCrossTenentProviderArgs
{
    public Guid Id { get; set; }
    public bool IsActive { get; set; }
    public Guid CrossTenantId { get; set; }
    public string NameArabic { get; set; }
    public string NameEnglish { get; set; }
}

/// <summary>A null field keeps the stored value.</summary>
public class UpdateCrossTenentProviderArgs
{
    public bool? IsActive { get; set; }
    public Guid? CrossTenantId { get; set; }
    public string? NameArabic { get; set; }
    public string? NameEnglish { get; set; }
}
