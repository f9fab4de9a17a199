/*
 * Defines a top-level call type, the parent that CallSubType points to through CallTypeId, with
 * required Text and an optional Comment.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;

namespace Melteria.Masterdata.CallCenter;

public class CallType : FullAuditedAggregateRoot<Guid>
{
    public string Text { get; private set; } = string.Empty;
    public string? Comment { get; private set; }

    private CallType() { }

    public CallType(Guid id, string text, string? comment = null) : base(id)
    {
        Text = text ?? throw new ArgumentNullException(nameof(text));
        Comment = comment;
    }

    public void SetText(string text)
    {
        Text = text ?? throw new ArgumentNullException(nameof(text));
    }

    /// <summary>
    /// Passing null clears the comment; no length or content check is made.
    /// </summary>
    public void SetComment(string? comment)
    {
        Comment = comment;
    }
}
