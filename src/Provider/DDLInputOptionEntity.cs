using System;
using Melteria.Masterdata.Args.Provider;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// DDLInputOptionEntity
/// </summary>
public class DDLInputOptionEntity : Entity<long>, IHasCreationTime, IMayHaveCreator, IHasModificationTime
{
    /// <summary>
    /// Provider extra input ID
    /// </summary>
    public long ProviderExtraInputId { get; internal set; }
    /// <summary>
    /// Option ID
    /// </summary>
    public int OptionId { get; internal set; }
    /// <summary>
    /// Option value
    /// </summary>
    public string OptionValue { get; internal set; }
    /// <summary>
    /// Is hidden
    /// </summary>
    public bool IsHidden { get; internal set; }
    /// <summary>
    /// Creation time
    /// </summary>
    public DateTime CreationTime { get; internal set; }
    /// <summary>
    /// Creator ID
    /// </summary>
    public Guid? CreatorId { get; internal set; }
    /// <summary>
    /// Last modification time
    /// </summary>
    public DateTime? LastModificationTime { get; internal set; }
    /// <summary>
    /// Constructor to init the entity with null values,Only Entity Framework Core can call this constructor.
    /// </summary>
    private DDLInputOptionEntity()
    {
        /* This constructor is for deserialization / ORM purpose */
    }
    /// <summary>
    /// Every option starts visible. CreationTime, CreatorId and LastModificationTime are not taken
    /// from the args and are left unset by this method.
    /// </summary>
    public static DDLInputOptionEntity Create(CreateDDLOptionArgs args)
    {
        return new DDLInputOptionEntity
        {
            ProviderExtraInputId = args.ProviderExtraInputId,
            OptionId = args.OptionId,
            OptionValue = args.OptionValue,
            IsHidden = false,
        };
    }
    /// <summary>
    /// Hide function
    /// </summary>
    public void Hide()
    {
        // Hiding only goes one way: no method in this class sets IsHidden back to false, and
        // calling this again changes nothing.
        IsHidden = true;
    }
}
