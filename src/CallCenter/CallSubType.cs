/*
 * Holds a sub-type beneath a call type, linked by CallTypeId alone, as an audited aggregate with
 * required Text and an optional Comment.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;

namespace Melteria.Masterdata.CallCenter;

public class CallSubType : FullAuditedAggregateRoot<Guid>
{
    public Guid CallTypeId { get; private set; }
    public string Text { get; private set; } = string.Empty;
    public string? Comment { get; private set; }

    private CallSubType() { }

    public CallSubType(Guid id, Guid callTypeId, string text, string? comment = null) : base(id)
    {
        // Fixed after construction since there is no setter method; any Guid, including
        // Guid.Empty, is accepted.
        CallTypeId = callTypeId;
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
