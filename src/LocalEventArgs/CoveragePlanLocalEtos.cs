/*
 * Payloads for coverage-plan changes. None carries the acting user, only the nullable tenant id
 * and the plan id or ids.
 */
using System;

namespace Melteria.Masterdata.LocalEventArgs.CoveragePlan;

public class CoveragePlanCreatedEto
{
    public Guid? TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
}

public class CoveragePlanUpdatedEto
{
    public Guid? TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
}

public class CoveragePlanDeletedEto
{
    public Guid? TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
}

public class CoveragePlanManyDeletedEto
{
    public Guid? TenantId { get; set; }
    /// <summary>
    /// A bulk delete names all its plans in one payload instead of one event each.
    /// </summary>
    public List<Guid> CoveragePlanIds { get; set; }
}

public class CoveragePlanActivationUpdatedEto
{
    public Guid? TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
    /// <summary>
    /// Active is the only value here beyond the ids.
    /// </summary>
    public bool Active { get; set; }
}
