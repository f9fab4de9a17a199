/*
 * Data for creating a branch: code and names, address, integration code, PACS router AE title, an
 * optional map location and default coverage, and two PACS router address lists. Both lists
 * default to empty, so omitting them sends no addresses rather than null.
 */
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Args.Shared;

namespace Melteria.Masterdata.Args.Branch;

public class CreateBranchArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool IsActive { get; set; }
    public string? Address { get; set; }
    public string? IntegrationCode { get; set; }
    public string? PacsRouterAEtitle { get; set; }
    public GeoLocation? MapsLocation { get; set; }
    public BranchDefaultCoverageArgs? DefaultCoverage { get; set; }
    public List<string> PacsRouterLocalIP { get; set; } = [];
    public List<string> PacsRouterRealIP { get; set; } = [];
}
