/*
 * Abstract value-object base describing a service: its identifiers and names, its type, billing
 * flags such as taxable, discountable and refundable, its group's id and name, a default reporting
 * time and a RequireLTRT flag, all with setters internal to this assembly.
 */
using Melteria.Masterdata.Enums;
using System;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Shared;
public abstract class SharedServiceValueObject : ValueObject
{
    public Guid Id { get; internal set; }

    public string? HISCode { get; internal set; }

    public string? Code { get; internal set; }

    public string? Name { get; internal set; }

    public ServiceTypeEnum ServiceType { get; internal set; }

    public string? SecondaryLanguageName { get; internal set; }

    public bool Taxable { get; internal set; }

    public bool Discountable { get; internal set; }

    public bool PreAuthorization { get; internal set; }

    public bool Refundable { get; internal set; }

    public Guid ServiceGroupId { get; internal set; }

    public string? ServiceGroupName { get; internal set; }

    public decimal DefaultReportingTime { get; internal set; }

    public bool RequireLTRT { get; internal set; }
}
