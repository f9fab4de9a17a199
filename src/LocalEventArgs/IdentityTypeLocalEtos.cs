/*
 * Payloads for an identity type's creation, update and deletion. Create and update repeat its code
 * and name, and delete carries only the id. All three carry the nullable tenant id and the acting
 * user as a CustomCurrentUser.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class IdentityTypeCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid IdentityTypeId { get; set; }
    public string IdentityTypeCode { get; set; }
    public string IdentityTypeName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class IdentityTypeUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid IdentityTypeId { get; set; }
    public string IdentityTypeCode { get; set; }
    public string IdentityTypeName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class IdentityTypeDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid IdentityTypeId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
