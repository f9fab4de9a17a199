/*
 * Captures a branch's default coverage as a snapshot of a provider and a coverage plan, each held
 * by id, code and name, with setters reachable only inside this assembly. Create is the only way
 * in from outside the class, and GetAtomicValues feeds ABP's ValueObject value comparison.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Branch;

public class BranchDefaultCoverageValueObject : ValueObject
{
    public Guid ProviderId { get; internal set; }
    public string ProviderCode { get; internal set; }
    public string ProviderName { get; internal set; }
    public Guid CoveragePlanId { get; internal set; }
    public string CoveragePlanCode { get; internal set; }
    public string CoveragePlanName { get; internal set; }

    private BranchDefaultCoverageValueObject()
    {

    }

    public static BranchDefaultCoverageValueObject Create(Guid providerId, string providerCode, string providerName, Guid coveragePlanId, string coveragePlanCode, string coveragePlanName)
    {
        return new()
        {
            ProviderId = providerId,
            ProviderCode = providerCode,
            ProviderName = providerName,
            CoveragePlanId = coveragePlanId,
            CoveragePlanCode = coveragePlanCode,
            CoveragePlanName = coveragePlanName
        };
    }
    /// <summary>
    /// All six properties take part, so two snapshots with the same ids but a renamed provider or
    /// plan compare as different.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ProviderId;
        yield return ProviderCode;
        yield return ProviderName;
        yield return CoveragePlanId;
        yield return CoveragePlanCode;
        yield return CoveragePlanName;
    }
}
