/*
 * Defines an audited, soft-deletable, tenant-scoped file record holding a stored path, original
 * name, content type and optional code and description. Code outside the class builds instances
 * through Create, which copies each field from the create arguments.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Files;

public class FileEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public string? Description { get; set; }
    public string? Code { get; set; }
    public string FilePath { get; set; }
    public string OriginalName { get; set; }
    public string ContentType { get; set; }

    /// <summary>
    /// Private, so other code must use Create. The id is fixed here through the base constructor.
    /// </summary>
    private FileEntity(
        Guid id
    ) : base(id)
    {
    }

    public static FileEntity Create(Melteria.Masterdata.Args.Files.CreateFileArgs args)
    {
        return new FileEntity(args.Id)
        {
            Code = args.Code,
            FilePath = args.FilePath,
            OriginalName = args.OriginalName,
            ContentType = args.ContentType,
            Description = args.Description,
        };
    }
}
