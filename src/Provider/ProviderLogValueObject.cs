/*
 * Holds one provider log entry as a value object. Create copies every field from the args, and
 * GetAtomicValues lists the values that decide whether two entries are equal.
 */
using Melteria.Masterdata.Args.Provider;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Shared;

namespace Melteria.Masterdata.Provider;

public class ProviderLogValueObject : LogValueObject
{
    public Guid ProviderId { get; internal set; }
    public string ProviderName { get; internal set; }
    public string ProviderCode { get; internal set; }
    public ProviderLogActionEnum LogAction { get; internal set; }

    /// <summary>
    /// Private, so callers can only get instances through Create.
    /// </summary>
    private ProviderLogValueObject()
    {
    }

    public static ProviderLogValueObject Create(CreateProviderLogArgs args)
    {
        return new ProviderLogValueObject
        {
            LogType = args.LogType, LogAction = args.LogAction, CreatorId = args.CreatorId,
            CreatorName = args.CreatorName, CreationTime = args.CreationTime,
            ActionDescription = args.ActionDescription, ProviderId = args.ProviderId,
            ProviderCode = args.ProviderCode, ProviderName = args.ProviderName
        };
    }

    /// <summary>
    /// Two entries are equal only when all nine values match in this order, so a property left out
    /// of this list is ignored when comparing.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return LogType;
        yield return LogAction;
        yield return CreatorId;
        yield return CreatorName;
        yield return CreationTime;
        yield return ActionDescription;
        yield return ProviderId;
        yield return ProviderName;
        yield return ProviderCode;
    }
}
