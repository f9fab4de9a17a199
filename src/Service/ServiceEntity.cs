/*
 * Multi-tenant, fully audited aggregate describing a billable medical service: codes, names,
 * reporting and worklist flags, financial flags, a classification, a service group and two owned
 * lists. Create is the single entry point: it copies every scalar from CreateServiceArgs, wraps
 * the classification and group in value objects, then fills the body-part and additional-service
 * lists. Those lists are private and exposed read-only, so after creation they change only through
 * the Add/Remove methods below. The List-suffixed methods replace a whole collection, while the
 * single-item methods append.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melteria.Masterdata.Args.Service;
using Melteria.Masterdata.Enums;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Service;

public class ServiceEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    /// <summary>
    /// Implements IMultiTenant. Create never sets it, so it stays null unless assigned elsewhere
    /// within the assembly.
    /// </summary>
    public Guid? TenantId { get; internal set; }
    public string Code { get; internal set; }
    public string HISCode { get; internal set; }
    public string Name { get; internal set; }
    public string SecondaryLanguageName { get; internal set; }
    public string Description { get; internal set; }
    public bool IsActive { get; internal set; }
    public bool IsExtra { get; internal set; }
    public int CheckAfter { get; internal set; }
    public double DefaultProcudureTime { get; internal set; }
    public string Preparation { get; internal set; }
    public string Warning { get; internal set; }
    public int ReportCount { get; internal set; }
    public bool RequiredPerformaingPhyscian { get; internal set; }

    /// <summary>
    /// May be null, because Create skips it when args carry no classification.
    /// </summary>
    public ServiceClassificationValueObject Classification { get; internal set; }
    public ServiceServiceGroupValueObject ServiceGroup { get; internal set; }
    public bool Taxable { get; internal set; }
    public bool Discountable { get; internal set; }
    public bool PreAuthorization { get; internal set; }
    public bool Refundable { get; internal set; }
    /// <summary>
    /// The default is overwritten by Create, which always assigns args.ServiceType.
    /// </summary>
    public ServiceTypeEnum ServiceType { get; internal set; } = ServiceTypeEnum.Service;
    public string ERPCode { get; internal set; }
    public string TAXCode { get; internal set; }
    public bool SplitToRTAndLTWorkList { get; internal set; }
    public bool PortalService { get; internal set; }
    public GenderEnum ExamGender { get; internal set; }
    public bool RequireReportedReport { get; internal set; }
    public ReportStatusEnum? ReportLevel { get; internal set; }
    public bool RequireVerifiedReport { get; internal set; }
    public bool ShowOnWorklist { get; internal set; }
    public bool RequireLTRT { get; internal set; }
    public decimal DefaultReportingTime { get; internal set; }

    /// <summary>
    /// Backing store for BodyParts. The public property hands out this same list typed as
    /// read-only, so outside changes must go through the methods below.
    /// </summary>
    private readonly List<ServiceBodyPartValueObject> bodyParts = new List<ServiceBodyPartValueObject>();

    public IReadOnlyCollection<ServiceBodyPartValueObject> BodyParts => bodyParts;

    private readonly List<AdditionalRequiredServicesValueObject> additionalRequiredServices =
        new List<AdditionalRequiredServicesValueObject>();

    public IReadOnlyCollection<AdditionalRequiredServicesValueObject> AdditionalRequiredServices =>
        additionalRequiredServices;

    /// <summary>
    /// Private so that Create is the only way to build the aggregate from outside the class.
    /// </summary>
    private ServiceEntity(Guid id) : base(id)
    {
    }

    public static ServiceEntity Create(CreateServiceArgs args)
    {
        // args.ServiceGroup is dereferenced unconditionally, so it must be non-null; a null
        // args.Classification is tolerated and leaves Classification null.
        var service = new ServiceEntity(args.Id)
        {
            Code = args.Code,
            HISCode = args.HISCode,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive,
            IsExtra = args.IsExtra,
            CheckAfter = args.CheckAfter,
            DefaultProcudureTime = args.DefaultProcudureTime,
            Preparation = args.Preparation,
            Warning = args.Warning,
            ReportCount = args.ReportCount,
            RequiredPerformaingPhyscian = args.RequiredPerformaingPhyscian,
            Classification = args.Classification == null
                ? null
                : ServiceClassificationValueObject.Create(args.Classification.Id, args.Classification.Code,
                    args.Classification.Name),
            ServiceGroup = ServiceServiceGroupValueObject.Create(args.ServiceGroup.Id, args.ServiceGroup.Code,
                args.ServiceGroup.Name),
            Taxable = args.Taxable,
            Discountable = args.Discountable,
            PreAuthorization = args.PreAuthorization,
            Refundable = args.Refundable,
            ServiceType = args.ServiceType,
            SplitToRTAndLTWorkList = args.SplitToRTAndLTWorkList,
            TAXCode = args.TAXCode,
            ERPCode = args.ERPCode,
            PortalService = args.PortalService,
            ExamGender = args.ExamGender,
            RequireReportedReport = args.RequireReportedReport,
            ReportLevel = args.ReportLevel,
            RequireVerifiedReport = args.RequireVerifiedReport,
            ShowOnWorklist = args.ShowOnWorklist,
            RequireLTRT = args.RequireLTRT,
            DefaultReportingTime = args.DefaultReportingTime,
        };

        // Each body part is stamped with this service's own id and code (args.Id, args.Code), not
        // with ids taken from the incoming items. A null list leaves BodyParts empty.
        if (args.BodyParts != null)
        {
            service.AddServiceBodyPartsList(args.BodyParts.Select(b => ServiceBodyPartValueObject.Create(args.Id,
                args.Code, b.Id,
                b.Code,
                b.Name)).ToList());
        }

        // Mirrors the body-part step for additional required services, passing args.Id as the
        // owning service id. A null list leaves the collection empty.
        if (args.Services != null)
        {
            service.AddServiceList(args.Services.Select(b => AdditionalRequiredServicesValueObject.Create(args.Id,
                b.Id,
                b.Code,
                b.Name)).ToList());
        }

        return service;
    }

    /// <summary>
    /// Appends without checking for duplicates, so adding an equal value object twice keeps both
    /// copies.
    /// </summary>
    public void AddServiceBodyPart(ServiceBodyPartValueObject serviceBodyPartValueObject)
    {
        bodyParts.Add(serviceBodyPartValueObject);
    }

    public void RemoveServiceBodyParts()
    {
        bodyParts.Clear();
    }

    /// <summary>
    /// Replaces rather than appends. For example, with [A, B] present, passing [C] leaves [C], and
    /// passing an empty collection clears the list.
    /// </summary>
    public void AddServiceBodyPartsList(IReadOnlyCollection<ServiceBodyPartValueObject> serviceBodyPartList)
    {
        bodyParts.Clear();
        bodyParts.AddRange(serviceBodyPartList);
    }

    /// <summary>
    /// Appends without checking for duplicates.
    /// </summary>
    public void AddService(AdditionalRequiredServicesValueObject serviceValueObject)
    {
        additionalRequiredServices.Add(serviceValueObject);
    }

    public void RemoveAllServices()
    {
        additionalRequiredServices.Clear();
    }

    /// <summary>
    /// Clears and then refills, so the result is exactly the given collection, as with
    /// AddServiceBodyPartsList.
    /// </summary>
    public void AddServiceList(
        IReadOnlyCollection<AdditionalRequiredServicesValueObject> serviceValueObjectList)
    {
        additionalRequiredServices.Clear();
        additionalRequiredServices.AddRange(serviceValueObjectList);
    }
}
