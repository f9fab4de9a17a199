/*
 * Stores a sub-reason under a call reason, referenced only by its CallReasonId; Text must be
 * non-null and Comment is optional.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;

namespace Melteria.Masterdata.CallCenter;

public class CallSubReason : FullAuditedAggregateRoot<Guid>
{
    public Guid CallReasonId { get; private set; }
    public string Text { get; private set; } = string.Empty;
    public string? Comment { get; private set; }

    private CallSubReason() { }

    public CallSubReason(Guid id, Guid callReasonId, string text, string? comment = null) : base(id)
    {
        // The parent id is stored without checking that the reason exists, and no method changes
        // it later.
        CallReasonId = callReasonId;
        Text = text ?? throw new ArgumentNullException(nameof(text));
        Comment = comment;
    }

    public void SetText(string text)
    {
        Text = text ?? throw new ArgumentNullException(nameof(text));
    }

    public void SetComment(string? comment)
    {
        Comment = comment;
    }
}
