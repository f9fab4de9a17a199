using System.Collections.Generic;
using Melteria.Masterdata.Args.Provider;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// this entity will be used to store each branch portal data related to each provider
/// </summary>
public class BranchPortalDataValueObject : ValueObject
{
    /// <summary>
    /// Provider branch portal data primary Key
    /// </summary>
    public long ProviderBranchPortalDataId { get; internal set; }
    /// <summary>
    /// User name related to each branch
    /// </summary>
    public string UserName { get; internal set; }
    /// <summary>
    /// Password related to each branch
    /// </summary>
    public string Password { get; internal set; }
    /// <summary>
    /// Constructor to init the entity with null values,Only Entity Framework Core can call this constructor.
    /// </summary>
    private BranchPortalDataValueObject()
    {
        /* This constructor is for deserialization / ORM purpose */
    }
    /// <summary>
    /// Create function to create branch portal data value object
    /// </summary>
    /// <param name="args">CreateBranchPortaLDataArgs</param>
    /// <returns>BranchPortalDataValueObject</returns>
    public static BranchPortalDataValueObject Create(CreateBranchPortaLDataArgs args)
    {        
        // Copies the args as given, with no checks, so empty or null user names and passwords are
        // stored unchanged.
        return new BranchPortalDataValueObject
        {
            ProviderBranchPortalDataId = args.ProviderBranchPortalDataId,
            UserName = args.UserName,
            Password = args.Password,
        };
    }
    /// <summary>
    /// Provide atom values of [BranchPortalDataValueObject] for comparison
    /// </summary>
    /// <returns>IEnumerable Of Required Data</returns>
    protected override IEnumerable<object> GetAtomicValues()
    {
        // Equality covers all three values, so two objects with the same id, user name and
        // password are equal, and changing only the password gives a different value.
        yield return ProviderBranchPortalDataId;
        yield return UserName;
        yield return Password;
    }
}
