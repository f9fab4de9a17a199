/*
 * Represents a price list attached to a coverage plan, with code, name, increase flag, two rounded
 * percentages and a list of per-service-group terms. Create copies the identifying fields, rounds
 * both percentages to five places and turns each service group argument into a service group value
 * object.
 */
using Melteria.Masterdata.Args.CoveragePlan;
using System;
using System.Collections.Generic;
using System.Linq;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.CoveragePlan;

public class CoveragePlanPriceListValueObject : ValueObject
{
    public Guid PriceListId { get; internal set; }
    public string? PriceListCode { get; internal set; }
    public string? PriceListName { get; internal set; }
    public bool IsIncrease { get; internal set; }
    public decimal Percentage { get; private set; }
    public decimal CoveragePercentage { get; private set; }
    /// <summary>
    /// Starts as an empty list, so AddServiceGroups can append without a null check.
    /// </summary>
    public List<CoveragePlanPriceListServiceGroupValueObject> ServiceGroups { get; internal set; } = [];

    private CoveragePlanPriceListValueObject()
    { }

    public static CoveragePlanPriceListValueObject Create(CreateCoveragePlanPriceListValueObjectArgs args)
    {
        var valueObject = new CoveragePlanPriceListValueObject
        {
            PriceListId = args.PriceListId,
            PriceListCode = args.PriceListCode,
            PriceListName = args.PriceListName,
            IsIncrease = args.IsIncrease
        };

        valueObject.SetCoveragePercentage(args.CoveragePercentage);
        valueObject.SetPercentage(args.Percentage);
        // A null args.ServiceGroups makes Select throw, while an empty one leaves ServiceGroups
        // empty.
        valueObject.AddServiceGroups(args.ServiceGroups.Select(group =>
        {
            return CoveragePlanPriceListServiceGroupValueObject.Create(group);
        }).ToList());

        return valueObject;
    }

    public void SetPercentage(decimal value)
    {
        Percentage = Math.Round(value, 5);
    }

    public void SetCoveragePercentage(decimal value)
    {
        CoveragePercentage = Math.Round(value, 5);
    }

    /// <summary>
    /// Appends without removing duplicates; call ClearServiceGroups first to replace the whole set.
    /// </summary>
    public void AddServiceGroups(List<CoveragePlanPriceListServiceGroupValueObject> serviceGroups)
    {
        ServiceGroups.AddRange(serviceGroups);
    }

    public void ClearServiceGroups()
    {
        ServiceGroups.Clear();
    }

    /// <summary>
    /// Returns a read-only wrapper over the same list, so later adds or clears show through it.
    /// </summary>
    public IEnumerable<CoveragePlanPriceListServiceGroupValueObject> GetServiceCategories()
    {
        return ServiceGroups.AsReadOnly();
    }

    /// <summary>
    /// ServiceGroups are not part of equality, so two price lists that differ only in their service
    /// groups compare equal.
    /// </summary>
    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return PriceListId;
        yield return PriceListCode;
        yield return PriceListName;
        yield return Percentage;
        yield return IsIncrease;
        yield return CoveragePercentage;
    }
}
