/*
 * Payloads for a service's creation, update, bulk upload and deletion. Each carries the nullable
 * tenant id and the acting user. The update payload is the widest: it adds the HIS code, the
 * secondary-language name, four yes/no flags, the default reporting time and RequireLTRT.
 */
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class ServiceCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceId { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// Carries every listed field, not just the changed ones.
/// </summary>
public class ServiceUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceId { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceHISCode { get; set; }
    public string ServiceName { get; set; }
    public string SecondaryLanguageName { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    /// <summary>
    /// DefaultReportingTime is a decimal, so fractional values pass through unchanged.
    /// </summary>
    public decimal DefaultReportingTime { get; set; }
    public bool RequireLTRT { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

/// <summary>
/// An upload sends all affected service ids in one list.
/// </summary>
public class ServiceUploadedLocalEto
{
    public Guid? TenantId { get; set; }
    public List<Guid> ServiceIds { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class ServiceDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid ServiceId { get; set; }
    /// <summary>
    /// Deletion keeps the service's name alongside its id.
    /// </summary>
    public string ServiceName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
