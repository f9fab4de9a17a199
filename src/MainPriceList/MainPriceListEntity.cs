/*
 * Aggregate for a main price list: it holds code, names, note and active flag plus an append-only
 * list of log entries. Its setters and mutators are internal, so the manager in the same assembly
 * changes state and decides when to add logs.
 */
using Melteria.Masterdata.Args.MainPriceList;
using System;
using System.Collections.Generic;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.MainPriceList;

public class MainPriceListEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties
{
    /// <summary>
    /// Backing list for the logs, exposed read-only through MainPriceListLogs; it only grows
    /// through the two internal add methods.
    /// </summary>
    private readonly List<MainPriceListLogValueObject> mainPriceListLogs = [];

    public Guid? TenantId { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    public string SecondaryLanguageName { get; internal set; }
    public string Note { get; internal set; }
    public bool ActiveStatus { get; internal set; }

    public IReadOnlyCollection<MainPriceListLogValueObject> MainPriceListLogs => mainPriceListLogs;

    /// <summary>
    /// Lets an instance be built without an id; Create uses the id constructor instead.
    /// </summary>
    private MainPriceListEntity()
    {
    }

    private MainPriceListEntity(Guid id) : base(id)
    {
    }

    public static MainPriceListEntity Create(CreateMainPriceListArgs args)
    {
        return new MainPriceListEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            Note = args.Note,
            ActiveStatus = args.ActiveStatus
        };
    }

    internal void AddMainPriceListLog(MainPriceListLogValueObject mainPriceListLog)
    {
        mainPriceListLogs.Add(mainPriceListLog);
    }

    internal void AddMainPriceListLogs(IReadOnlyCollection<MainPriceListLogValueObject> mainPriceListLogList)
    {
        mainPriceListLogs.AddRange(mainPriceListLogList);
    }

    /// <summary>
    /// Only flips the flag; the manager adds the matching log entry and publishes the event.
    /// </summary>
    internal void Deactivate()
    {
        ActiveStatus = false;
    }

    internal void Activate()
    {
        ActiveStatus = true;
    }
}
