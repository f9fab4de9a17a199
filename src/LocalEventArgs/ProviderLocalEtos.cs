/*
 * Payloads for a provider's creation, update and deletion. None carries the acting user.
 */
using System;

namespace Melteria.Masterdata.LocalEventArgs;

public class ProviderCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ProviderId { get; set; }
    /// <summary>
    /// Creation sends the code only. The name appears only in the update payload.
    /// </summary>
    public string ProviderCode { get; set; }
}

public class ProviderUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ProviderId { get; set; }
    public string ProviderCode { get; set; }
    public string ProviderName { get; set; }
}

public class ProviderDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ProviderId { get; set; }
}
