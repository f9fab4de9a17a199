/*
 * Update data for a branch in which every member is nullable. Unlike the create shape, the two
 * PACS router address lists have no default. An omitted list therefore arrives as null and stays
 * distinct from an empty list sent on purpose.
 */
using System.Collections.Generic;
using Melteria.Masterdata.Args.Shared;

namespace Melteria.Masterdata.Args.Branch;

/// <summary>
/// Null keeps the branch's value, except DefaultCoverage, which is always taken as given.
/// </summary>
public class UpdateBranchArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
    public string? Address { get; set; }
    public string? IntegrationCode { get; set; }
    public string? PacsRouterAEtitle { get; set; }
    public GeoLocation? MapsLocation { get; set; }
    public BranchDefaultCoverageArgs? DefaultCoverage { get; set; }
    public List<string>? PacsRouterLocalIP { get; set; }
    public List<string>? PacsRouterRealIP { get; set; }
}
