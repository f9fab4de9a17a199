/*
 * Two ABP value objects, each holding an id, code and name snapshot: one for a service group and
 * one for a service type. Their private constructors and internal setters mean code outside the
 * assembly builds them only through Create. GetAtomicValues yields the three values that ABP's
 * ValueObject compares.
 */
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Service;
public class ServiceServiceGroupValueObject : ValueObject
{
    public Guid ServiceGroupId { get; internal set; } = Guid.Empty;
    public string ServiceGroupCode { get; internal set; } = null!;
    public string ServiceGroupName { get; internal set; } = null!;
    private ServiceServiceGroupValueObject()
    {

    }
    /// <summary>
    /// The serviceType parameters fill the ServiceGroup properties, in the same order.
    /// </summary>
    public static ServiceServiceGroupValueObject Create(Guid serviceTypeId, string serviceTypeCode, string serviceTypeName)
    => new ServiceServiceGroupValueObject()
    {
        ServiceGroupId = serviceTypeId,
        ServiceGroupCode = serviceTypeCode,
        ServiceGroupName = serviceTypeName
    };
    /// <summary>
    /// The yield order gives the order in which ABP compares the values: id, then code, then name.
    /// </summary>
    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return ServiceGroupId;
        yield return ServiceGroupCode;
        yield return ServiceGroupName;
    }
}
public class ServiceServiceTypeValueObject : ValueObject
{
    public Guid ServiceTypeId { get; internal set; } = Guid.Empty;
    public string ServiceTypeCode { get; internal set; } = null!;
    public string ServiceTypeName { get; internal set; } = null!;
    private ServiceServiceTypeValueObject()
    {

    }
    public static ServiceServiceTypeValueObject Create(Guid serviceTypeId, string serviceTypeCode, string serviceTypeName)
    => new ServiceServiceTypeValueObject()
    {
        ServiceTypeId = serviceTypeId,
        ServiceTypeCode = serviceTypeCode,
        ServiceTypeName = serviceTypeName
    };
    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return ServiceTypeId;
        yield return ServiceTypeCode;
        yield return ServiceTypeName;
    }
}
