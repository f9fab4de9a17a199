/*
 * Payloads for a branch's creation, update and deletion. Create and update repeat its code and
 * name. All three carry the nullable tenant id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class BranchCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid BranchId { get; set; }
    public string BranchCode { get; set; }
    public string BranchName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class BranchUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid BranchId { get; set; }
    public string BranchCode { get; set; }
    public string BranchName { get; set; }
    /// <summary>
    /// Only the update payload carries Active; create and delete have no state flag.
    /// </summary>
    public bool Active { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class BranchDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid BranchId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
