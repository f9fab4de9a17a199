/*
 * Payloads for a nationality's creation, update and deletion. Create and update repeat its code
 * and name, and delete carries only the id. All three carry the nullable tenant id and the acting
 * user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class NationalityCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid NationalityId { get; set; }
    public string NationalityCode { get; set; }
    public string NationalityName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class NationalityUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid NationalityId { get; set; }
    public string NationalityCode { get; set; }
    public string NationalityName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class NationalityDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid NationalityId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
