/*
 * Abstract value-object base for a log record: who created it, an action description, a log type
 * and a creation time exposed through ABP's IHasCreationTime.
 */
using Melteria.Masterdata.Enums;
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Shared;

public abstract class LogValueObject : ValueObject, IHasCreationTime
{
    public Guid CreatorId { get; protected set; }

    public string? CreatorName { get; protected set; }

    public string? ActionDescription { get; protected set; }

    public DateTime CreationTime { get; protected set; }

    public LogTypeEnum LogType { get; protected set; }
}
