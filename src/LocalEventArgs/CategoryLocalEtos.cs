/*
 * Payloads for a category's creation, update and deletion. Create and update repeat its code and
 * name, and delete carries only the id. All three carry the nullable tenant id and the acting
 * user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class CategoryCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CategoryId { get; set; }
    public string CategoryCode { get; set; }
    public string CategoryName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class CategoryUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CategoryId { get; set; }
    public string CategoryCode { get; set; }
    public string CategoryName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class CategoryDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CategoryId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
