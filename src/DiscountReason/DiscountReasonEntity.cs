/*
 * A tenant-scoped, audited discount reason holding a single Text value.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.DiscountReason;

public class DiscountReasonEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Text { get; internal set; }

    private DiscountReasonEntity(Guid id) : base(id)
    {

    }

    public static DiscountReasonEntity Create(Guid id, string text)
    {
        return new(id)
        {
            Text = text,
        };
    }

    /// <summary>
    /// Mutates the passed entity in place and returns that same instance; text is assigned without
    /// any null or duplicate check.
    /// </summary>
    public static DiscountReasonEntity Update(DiscountReasonEntity entity, string text)
    {
        entity.Text = text;

        return entity;
    }
}
