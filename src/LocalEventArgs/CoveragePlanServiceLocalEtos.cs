/*
 * Payloads for changes to a coverage plan's services, plus one audit entry type. The single-item
 * events carry one service id. The bulk create, bulk delete and group-update events carry a list
 * of ids. Only the audit entry carries creator details and the acting user.
 */
using System;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs.CoveragePlanService;

public class CoveragePlanServiceCreatedEto
{
    public Guid? TenantId { get; set; }
    public Guid CoveragePlanServiceId { get; set; }
}

public class CoveragePlanServiceUpdatedEto
{
    public Guid? TenantId { get; set; }
    public Guid CoveragePlanServiceId { get; set; }
}

public class CoveragePlanServiceDeletedEto
{
    public Guid? TenantId { get; set; }
    public Guid CoveragePlanServiceId { get; set; }
}

/// <summary>
/// Several plan services created together travel as one list rather than one event each.
/// </summary>
public class ManyCoveragePlanServiceCreatedEto
{
    public Guid? TenantId { get; set; }
    public List<Guid> CoveragePlanServiceIds { get; set; }
}

public class CoveragePlanServiceManyDeletedEto
{
    public Guid? TenantId { get; set; }
    public List<Guid> CoveragePlanServiceIds { get; set; }
}

/// <summary>
/// Carries plan-service ids, not group ids.
/// </summary>
public class CoveragePlanServiceGroupUpdatedEto
{
    public Guid? TenantId { get; set; }
    public List<Guid> CoveragePlanServiceIds { get; set; }
}

/// <summary>One audit entry of a plan's services; the Service* members are null for plan-level entries.</summary>
public class CoveragePlanServiceActionDoneEto
{
    public Guid? TenantId { get; set; }
    /// <summary>
    /// Carries both a LogType and a CoveragePlanLogActionEnum Action, so an entry has a generic and
    /// a specific kind.
    /// </summary>
    public LogTypeEnum LogType { get; set; }
    /// <summary>
    /// CreatorId is a non-nullable Guid, while CurrentUser.Id may be null.
    /// </summary>
    public Guid CreatorId { get; set; }
    public string? CreatorName { get; set; }
    public DateTime CreationTime { get; set; }
    public Guid CoveragePlanId { get; set; }
    /// <summary>
    /// These three values are plain text, so numbers and dates arrive already formatted.
    /// </summary>
    public string? ChangedValue { get; set; }
    public string? OldValue { get; set; }
    public string? UpdatedValue { get; set; }
    public Guid? ServiceId { get; set; }
    public string? ServiceCode { get; set; }
    public string? ServiceName { get; set; }
    public string? ServiceHISCode { get; set; }
    public string? ProviderServiceCode { get; set; }
    public CoveragePlanLogActionEnum Action { get; set; }
    public string? ActionDescription { get; set; }
    /// <summary>
    /// The acting user is carried here as well as CreatorId and CreatorName.
    /// </summary>
    public CustomCurrentUser CurrentUser { get; set; }
}
