/*
 * Argument shapes for main price lists and their change log. Creation sets code, name, note and
 * ActiveStatus. An update covers name, code, secondary-language name and note, but not
 * ActiveStatus. A log entry records one action on a list, optionally for one service, with before
 * and after figures and who acted when.
 */
using System;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.MainPriceList;

public class CreateMainPriceListArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string Note { get; set; }
    public bool ActiveStatus { get; set; }
}

/// <summary>
/// A null property keeps the current value. Every property is compared with the entity's and
/// logged when it differs.
/// </summary>
public class UpdateMainPriceListArgs
{
    public string? Name { get; set; }
    public string? Code { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Note { get; set; }
}

public class CreateMainPriceListLogArgs
{
    public Guid MainPriceListId { get; set; }
    public string MainPriceListCode { get; set; }
    public string MainPriceListName { get; set; }
    public MainPriceListLogActionEnum Action { get; set; }
    public Guid? ServiceId { get; set; }
    public string ServiceCode { get; set; }
    public string? ServiceName { get; set; }
    /// <summary>
    /// Old and updated values come in pairs, so one entry can show a price going from 100 to 120
    /// alongside a deposit change.
    /// </summary>
    public decimal? ServiceOldPrice { get; set; }
    public decimal? ServiceUpdatedPrice { get; set; }
    public decimal? ServiceOldDeposit { get; set; }
    public decimal? ServiceUpdatedDeposit { get; set; }
    public decimal? DiscountPersentage { get; set; }
    public decimal? RaisePercentage { get; set; }
    public Guid CreatorId { get; set; }
    public string CreatorName { get; set; }
    /// <summary>
    /// No default is set here; the caller supplies the time along with the creator's id and name.
    /// </summary>
    public DateTime CreationTime { get; set; }
    public string ActionDescription { get; set; }
}
