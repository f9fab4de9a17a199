/*
 * A tenant-scoped, fully audited nationality record with a code, names in two languages, a
 * description and an active flag. NationalityManager enforces that Code and Name are unique; this
 * class does not.
 */
using Melteria.Masterdata.Args.Nationality;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Nationality;

#region

 

#endregion

public class NationalityEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    #region Properties

    public Guid? TenantId { get; internal set; }

    public string Code { get; internal set; }

    public string Name { get; internal set; }

    public string SecondaryLanguageName { get; internal set; }

    public string Description { get; internal set; }

    public bool IsActive { get; internal set; }

    #endregion

    #region Factories

    private NationalityEntity(Guid id) : base(id)
    {
    }

    /// <summary>
    /// Copies args as given; TenantId is not set here, and no field is checked for null or
    /// duplicates.
    /// </summary>
    public static NationalityEntity Create(CreateNationalityArgs args)
    {
        return new NationalityEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive,
        };
    }

    #endregion
}
