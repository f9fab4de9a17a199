/*
 * Event payload for one changed additional-info type of an owner. Besides the ids, it repeats the
 * type's name, validation regex and obligatoriness.
 */
using System;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs.AdditionalInfo;

/// <summary>EntityId is the owner's id; Name the additional-info type's name.</summary>
public class AdditionalInfoUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
    public Guid EntityId { get; set; }
    public Guid AdditionalInfoTypeId { get; set; }
    public string EntityType { get; set; }
    public string Name { get; set; }
    public string ValidationRegex { get; set; }
    /// <summary>
    /// If this is never set, it stays NotUsed, the enum's 0 member.
    /// </summary>
    public ObligatorinessEnum Obligatoriness { get; set; }
}
