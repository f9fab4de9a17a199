/*
 * Represents a cancel reason owned by a tenant, with two flags saying whether it may be offered
 * for orders and for reservations. New instances come only from Create, because the constructor is
 * private, and Update overwrites the three editable values in place.
 */
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.CancelReason;

public class CancelReasonEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Text { get; internal set; }
    public bool AvaliableInOrder { get; internal set; }
    public bool AvaliableInReservation { get; internal set; }


    private CancelReasonEntity(Guid id) : base(id)
    {
    }

    public static CancelReasonEntity Create(
        Guid id,
        string text,
        bool avaliableInOrder,
        bool avaliableInReservation
        )
    {
        return new CancelReasonEntity(id)
        {
            Text = text,
            AvaliableInOrder = avaliableInOrder,
            AvaliableInReservation = avaliableInReservation,
        };
    }
    /// <summary>
    /// Changes and returns the very instance passed in, so the caller's reference already shows the
    /// new values. All three values are always replaced: passing null text stores null rather than
    /// keeping the old text.
    /// </summary>
    public static CancelReasonEntity Update(
       CancelReasonEntity entity,
       string text,
       bool avaliableInOrder,
       bool avaliableInReservation
       )
    {
        entity.Text = text;
        entity.AvaliableInOrder = avaliableInOrder;
        entity.AvaliableInReservation = avaliableInReservation;
        return entity;
    }
}
