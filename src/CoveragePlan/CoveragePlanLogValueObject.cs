/*
 * Records one entry of a coverage plan's history. It joins the shared log fields inherited from
 * LogValueObject (log type, creator, time and description) to the plan's id, code and name, the
 * kind of action, and, for field edits, the field name with its old and new values. Entries are
 * built only from CreateCoveragePlanLogArgs.
 */
using Melteria.Masterdata.Args.CoveragePlan;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Shared;

namespace Melteria.Masterdata.CoveragePlan;

/// <summary>
/// One entry of a plan's change log; ChangedValue, OldValue and UpdatedValue are set for field edits.
/// </summary>
public class CoveragePlanLogValueObject : LogValueObject
{
    public Guid CoveragePlanId { get; internal set; }
    public string? CoveragePlanCode { get; internal set; }
    public string? CoveragePlanName { get; internal set; }
    public CoveragePlanLogActionEnum Action { get; internal set; }
    public string? ChangedValue { get; internal set; }
    public string? OldValue { get; internal set; }
    public string? UpdatedValue { get; internal set; }

    private CoveragePlanLogValueObject()
    {
    }

    /// <summary>
    /// Copies every field one to one from the args, including the inherited log fields. Nothing is
    /// derived or checked here, so a null ChangedValue, OldValue or UpdatedValue is stored as null.
    /// </summary>
    public static CoveragePlanLogValueObject Create(CreateCoveragePlanLogArgs args)
    {
        return new CoveragePlanLogValueObject
        {
            LogType = args.LogType, Action = args.Action, CreatorId = args.CreatorId,
            CreatorName = args.CreatorName, CreationTime = args.CreationTime,
            ActionDescription = args.ActionDescription, CoveragePlanId = args.CoveragePlanId,
            CoveragePlanCode = args.CoveragePlanCode, CoveragePlanName = args.CoveragePlanName,
            ChangedValue = args.ChangedValue, OldValue = args.OldValue, UpdatedValue = args.UpdatedValue
        };
    }

    /// <summary>
    /// All twelve values take part in equality, so two entries match only when their creator and
    /// creation time also match.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return LogType;
        yield return Action;
        yield return CreatorId;
        yield return CreatorName;
        yield return CreationTime;
        yield return ActionDescription;
        yield return CoveragePlanId;
        yield return CoveragePlanCode;
        yield return CoveragePlanName;
        yield return ChangedValue;
        yield return OldValue;
        yield return UpdatedValue;
    }
}
