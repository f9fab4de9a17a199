using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.RefundReason;

/// <summary>
/// Represents Refund Reason entity <see cref="RefundReasonEntity"/>
/// </summary>
public class RefundReasonEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    /// <summary>
    /// Represents tenant entity in Saas application
    /// </summary>
    public Guid? TenantId
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents text of the <see cref="RefundReasonEntity"/>
    /// </summary>
    public string Text
    {
        get;
        internal set;
    }

    /// <summary>
    /// The only constructor is private, so instances come from Create or from persistence.
    /// </summary>
    private RefundReasonEntity(Guid id) : base(id)
    {

    }

    /// <summary>
    /// Creates new instance of <see cref="RefundReasonEntity"/>
    /// </summary>
    /// <param name="id">Id of new instance</param>
    /// <param name="text">Text of new instance</param>
    /// <returns>New instance of <see cref="RefundReasonEntity"/></returns>
    public static RefundReasonEntity Create(Guid id, string text)
    {

        return new RefundReasonEntity(id)
        {
            Text = text
        };
    }

    /// <summary>
    /// Updates the <see cref="RefundReasonEntity"/>
    /// </summary>
    /// <param name="entity">entity to be updated</param>
    /// <param name="text">text of refund reason entity to be updated</param>
    /// <returns>updated instance of <see cref="RefundReasonEntity"/></returns>
    public static RefundReasonEntity Update(RefundReasonEntity entity, string text)
    {
        // No validation is applied; a null or empty text is stored as given.
        entity.Text = text;
        return entity;
    }
}
