/*
 * Payloads for a title's creation, update and deletion. Create and update repeat its name but
 * carry no code. Delete carries only the id. All three carry the nullable tenant id and the acting
 * user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class TitleCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid TitleId { get; set; }
    public string TitleName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class TitleUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid TitleId { get; set; }
    public string TitleName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class TitleDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid TitleId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
