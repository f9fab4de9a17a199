/*
 * Payloads for a body part's creation, update and deletion. Create and update repeat its code and
 * name. All three carry the nullable tenant id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class BodyPartCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid BodyPartId { get; set; }
    public string BodyPartCode { get; set; }
    public string BodyPartName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class BodyPartUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid BodyPartId { get; set; }
    public string BodyPartCode { get; set; }
    public string BodyPartName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// Carries no code or name, so a handler gets only the id.
/// </summary>
public class BodyPartDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid BodyPartId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
