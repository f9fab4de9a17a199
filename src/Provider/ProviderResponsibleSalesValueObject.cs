/*
 * A value object naming the user responsible for sales for a provider, compared by provider id,
 * user id and full name together.
 */
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Provider;

#region

 

#endregion

public class ProviderResponsibleSalesValueObject : ValueObject
{
    #region Properties

    public Guid ProviderId { get; internal set; }
    public Guid UserId { get; internal set; }
    public string UserFullName { get; internal set; }

    #endregion

    #region Methods

    /// <summary>
    /// Sets the three values without checks.
    /// </summary>
    public static ProviderResponsibleSalesValueObject Create(Guid providerId, Guid userId, string userFullName)
    {
        return new ProviderResponsibleSalesValueObject
        {
            ProviderId = providerId,
            UserId = userId,
            UserFullName = userFullName,
        };
    }

    /// <summary>
    /// Every field takes part in equality, so a changed UserFullName alone makes two otherwise
    /// identical instances unequal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ProviderId;
        yield return UserId;
        yield return UserFullName;
    }

    #endregion
}
