/*
 * Payloads for a currency's creation, update and deletion. Create and update repeat its code and
 * name, and delete carries only the id. All three carry the nullable tenant id and the acting
 * user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class CurrencyCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CurrencyId { get; set; }
    public string CurrencyCode { get; set; }
    public string CurrencyName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class CurrencyUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CurrencyId { get; set; }
    public string CurrencyCode { get; set; }
    public string CurrencyName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class CurrencyDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid CurrencyId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
