/*
 * Defines a tenant-scoped, fully audited classification aggregate with code, names, description
 * and an active flag; its setters are internal, so code outside this assembly can only build it
 * through Create.
 */
using Melteria.Masterdata.Args.Classification;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Classification;

public class ClassificationEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string? Code { get; internal set; }
    public string? Name { get; internal set; }
    public string? SecondaryLanguageName { get; internal set; }
    public string? Description { get; internal set; }
    public bool IsActive { get; internal set; }

    private ClassificationEntity(Guid id) : base(id)
    { }

    /// <summary>
    /// Copies every field from the args, including the caller-chosen Id, without any uniqueness
    /// check; duplicate code and name checks happen when the manager's CreateAsync is called.
    /// </summary>
    public static ClassificationEntity Create(CreateClassificationArgs args)
    {
        return new ClassificationEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive
        };
    }
}
