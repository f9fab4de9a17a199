/*
 * Immutable-from-outside log entry recording an action on a main price list, with optional service
 * price, deposit and percentage changes. Create copies every field from the args, including the
 * creator, time and description fields, which are set here but not declared in this class.
 */
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Shared;
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Args.MainPriceList;

namespace Melteria.Masterdata.MainPriceList;

public class MainPriceListLogValueObject : LogValueObject
{
    public Guid MainPriceListId { get; internal set; }
    public string MainPriceListCode { get; internal set; }
    public string MainPriceListName { get; internal set; }

    /// <summary>
    /// Kind of change being recorded, such as Updated, Activated or Inactivated as the manager sets
    /// it.
    /// </summary>
    public MainPriceListLogActionEnum Action { get; internal set; }

    /// <summary>
    /// The service fields stay null for list-level actions; the manager's own log entries never set
    /// them.
    /// </summary>
    public Guid? ServiceId { get; internal set; }

    public string ServiceCode { get; internal set; }

    public string? ServiceName { get; internal set; }

    public decimal? ServiceOldPrice { get; internal set; }

    public decimal? ServiceUpdatedPrice { get; internal set; }

    public decimal? ServiceOldDeposit { get; internal set; }

    public decimal? ServiceUpdatedDeposit { get; internal set; }

    public decimal? DiscountPersentage { get; internal set; }

    public decimal? RaisePercentage { get; internal set; }

    private MainPriceListLogValueObject()
    {
    }

    public static MainPriceListLogValueObject Create(CreateMainPriceListLogArgs args)
    {
        return new MainPriceListLogValueObject
        {
            MainPriceListId = args.MainPriceListId,
            MainPriceListCode = args.MainPriceListCode,
            MainPriceListName = args.MainPriceListName,
            Action = args.Action,
            ServiceId = args.ServiceId,
            ServiceCode = args.ServiceCode,
            ServiceName = args.ServiceName,
            ServiceOldPrice = args.ServiceOldPrice,
            ServiceUpdatedPrice = args.ServiceUpdatedPrice,
            ServiceOldDeposit = args.ServiceOldDeposit,
            ServiceUpdatedDeposit = args.ServiceUpdatedDeposit,
            DiscountPersentage = args.DiscountPersentage,
            RaisePercentage = args.RaisePercentage,
            CreatorId = args.CreatorId,
            CreatorName = args.CreatorName,
            CreationTime = args.CreationTime,
            ActionDescription = args.ActionDescription
        };
    }

    /// <summary>
    /// ABP value objects compare through these values, so two entries for the same list with the
    /// same code, name and action are equal even when their creator, time, service, prices or
    /// percentages differ. For example, two Updated entries for one list made seconds apart compare
    /// equal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return MainPriceListId;
        yield return MainPriceListCode;
        yield return MainPriceListName;
        yield return Action;
    }
}
