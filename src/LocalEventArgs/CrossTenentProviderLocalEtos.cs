/*
 * Payloads for a cross-tenant provider's creation, update and deletion. Create and update repeat
 * its name in two languages, NameArabic and NameEnglish, and delete carries only the id. All three
 * carry the nullable tenant id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class CrossTenentProviderCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CrossTenentProviderId { get; set; }
    public string NameArabic { get; set; }
    public string NameEnglish { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class CrossTenentProviderUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CrossTenentProviderId { get; set; }
    public string NameArabic { get; set; }
    public string NameEnglish { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class CrossTenentProviderDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CrossTenentProviderId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
