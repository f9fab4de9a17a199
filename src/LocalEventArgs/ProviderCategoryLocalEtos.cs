/*
 * Payloads for a provider category's creation, update and deletion. They use plain Id, Code and
 * Name rather than prefixed names. Delete carries only the Id. All three carry the nullable tenant
 * id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class ProviderCategoryCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ProviderCategoryUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ProviderCategoryDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid Id { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
