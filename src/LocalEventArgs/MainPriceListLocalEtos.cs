/*
 * Payloads for a main price list's update, activation change and deletion. There is no create
 * payload here. The update repeats code and name, and each payload carries the nullable tenant id
 * and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs.MainPriceList;

public class MainPriceListUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public string MainPriceListCode { get; set; }
    public string MainPriceListName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class MainPriceListActiveChangedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    /// <summary>
    /// The only value beyond the ids is the list's active flag.
    /// </summary>
    public bool Active { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class MainPriceListDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
