/*
 * Models one extra input field for a provider, with an optional list of dropdown options. Callers
 * build it through Create, then may append options, hide the field or rename its provider. The
 * option list stays private and is exposed only as a read-only view.
 */
using Melteria.Masterdata.Args.Provider;
using Melteria.Masterdata.Enums;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;

namespace Melteria.Masterdata.Provider;

public class ProviderExtraInputEntity : Entity<long>, IHasCreationTime, IMayHaveCreator, IHasModificationTime
{
    public Guid ProviderId { get; internal set; }
    public string ProviderName { get; internal set; }
    public string FieldName { get; internal set; }
    public InputTypeEnum FieldType { get; internal set; }
    public bool IsHidden { get; internal set; }

    /// <summary>
    /// Wraps the private list itself rather than a copy, so options added later show up through
    /// this property.
    /// </summary>
    public IReadOnlyCollection<DDLInputOptionEntity> DDLOptions => ddlOptions;
    private readonly List<DDLInputOptionEntity> ddlOptions = [];
    public DateTime CreationTime { get; internal set; }
    public Guid? CreatorId { get; internal set; }
    public DateTime? LastModificationTime { get; internal set; }

    private ProviderExtraInputEntity()
    {
    }

    public static ProviderExtraInputEntity Create(CreateProviderExtraInputArgs args)
    {
        // Every new field starts visible, and the creation and modification audit values are not
        // filled in here.
        return new ProviderExtraInputEntity
        {
            ProviderId = args.ProviderId, ProviderName = args.ProviderName, FieldName = args.FieldName,
            FieldType = args.FieldType, IsHidden = false,
        };
    }

    public void AddExtraInputDDLOptions(List<DDLInputOptionEntity> ddlOptionsList)
    {
        // Appends without checking for duplicates, so passing the same options twice stores them
        // twice; a null list makes AddRange throw.
        this.ddlOptions.AddRange(ddlOptionsList);
    }

    public void Hide()
    {
        this.IsHidden = true;
    }

    public void UpdateName(string providerName)
    {
        this.ProviderName = providerName;
    }
}
