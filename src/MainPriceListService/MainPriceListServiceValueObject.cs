/*
 * Snapshot of a service as used in a main price list, built by Create from the args. Apart from
 * the performing-physician flag declared here, its properties come from SharedServiceValueObject.
 */
using Melteria.Masterdata.Args.MainPriceListService;
using Melteria.Masterdata.Shared;
using System.Collections.Generic;

namespace Melteria.Masterdata.MainPriceListService;

public class MainPriceListServiceValueObject : SharedServiceValueObject
{
    public bool RequiredPerformaingPhyscian { get; internal set; }
    

    public static MainPriceListServiceValueObject Create(CreateServiceValueObjectArgs args)
    {
        return new MainPriceListServiceValueObject
        {
            Id = args.Id,
            HISCode = args.HISCode,
            Code = args.Code,
            Name = args.Name,
            ServiceType = args.ServiceType,
            Taxable = args.Taxable,
            Discountable = args.Discountable,
            PreAuthorization = args.PreAuthorization,
            Refundable = args.Refundable,
            ServiceGroupId = args.ServiceGroupId,
            ServiceGroupName = args.ServiceGroupName,
            RequiredPerformaingPhyscian = args.RequiredPerformaingPhyscian,
            DefaultReportingTime = args.DefaultReportingTime,
            RequireLTRT = args.RequireLTRT,
            SecondaryLanguageName = args.SecondaryLanguageName
        };
    }

    /// <summary>
    /// Equality ignores ServiceType, RequiredPerformaingPhyscian, DefaultReportingTime and
    /// SecondaryLanguageName, so two snapshots that differ only in those compare equal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Id;
        yield return HISCode;
        yield return Code;
        yield return Name;
        yield return Taxable;
        yield return Discountable;
        yield return PreAuthorization;
        yield return Refundable;
        yield return ServiceGroupId;
        yield return ServiceGroupName;
        yield return RequireLTRT;
    }
}
