/*
 * Holds a multi-tenant body part record with ABP's full audit fields. Its setters are internal, so
 * code outside this assembly can read it but cannot change it.
 */
using System;
using Melteria.Masterdata.Args.BodyPart;
using Melteria.Masterdata.Args.Shared;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.BodyPart;

public class BodyPartEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Code { get; internal set; } = default!;
    public string Name { get; internal set; } = default!;
    public string? SecondaryLanguageName { get; internal set; }
    public string? Description { get; internal set; }
    public bool IsActive { get; internal set; }

    private BodyPartEntity(Guid id)
        : base(id)
    {
    }

    /// <summary>
    /// The caller supplies the Id in the args; nothing is generated here. Every other value is
    /// copied as given, with no checks or trimming.
    /// </summary>
    public static BodyPartEntity Create(CreateBodyPartArgs args)
    {
        return new BodyPartEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive,
        };
    }
}
