/*
 * Payloads for a classification's creation, update and deletion. Create and update repeat its code
 * and name, and delete carries only the id. All three carry the nullable tenant id and the acting
 * user as a CustomCurrentUser.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class ClassificationCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ClassificationId { get; set; }
    public string ClassificationCode { get; set; }
    public string ClassificationName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ClassificationUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ClassificationId { get; set; }
    public string ClassificationCode { get; set; }
    public string ClassificationName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ClassificationDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ClassificationId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
