/*
 * Holds the service data that a plan-service row carries. Create stores the service's id as the
 * copy's Id and copies codes, names, type, the billing flags, the service group's id and name, the
 * default reporting time and RequireLTRT from the args.
 */
using Melteria.Masterdata.Args.CoveragePlanService;
using Melteria.Masterdata.Shared;

namespace Melteria.Masterdata.CoveragePlanService;

/// <summary>
/// Copy of the service a row prices; its Id is the service's id.
/// </summary>
public class CoveragePlanServiceValueObject : SharedServiceValueObject
{
    private CoveragePlanServiceValueObject()
    {
    }

    public static CoveragePlanServiceValueObject Create(CreateUpdateCoveragePlanServiceValueObjectArgs args)
    {
        return new CoveragePlanServiceValueObject
        {
            Id = args.ServiceId,
            HISCode = args.HISCode,
            Code = args.Code,
            Name = args.Name,
            ServiceType = args.ServiceType,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Taxable = args.Taxable,
            Discountable = args.Discountable,
            PreAuthorization = args.PreAuthorization,
            Refundable = args.Refundable,
            ServiceGroupId = args.ServiceGroupId,
            ServiceGroupName = args.ServiceGroupName,
            DefaultReportingTime = args.DefaultReportingTime,
            RequireLTRT = args.RequireLTRT
        };
    }

    /// <summary>
    /// Equality uses only six values: id, HIS code, code, name, service type and service group id.
    /// Copies that differ only in the billing flags, secondary name, group name, reporting time or
    /// RequireLTRT therefore count as equal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Id;
        yield return HISCode;
        yield return Code;
        yield return Name;
        yield return ServiceType;
        yield return ServiceGroupId;
    }
}
