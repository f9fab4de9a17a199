using System;

namespace Melteria.Masterdata.Args.Branch;

/// <summary>
/// The provider and coverage plan a branch covers by default, with their codes and names.
/// </summary>
public class BranchDefaultCoverageArgs
{
    public Guid ProviderId { get; set; }
    public string ProviderCode { get; set; }
    public string ProviderName { get; set; }
    public Guid CoveragePlanId { get; set; }
    public string CoveragePlanCode { get; set; }
    public string CoveragePlanName { get; set; }
}
