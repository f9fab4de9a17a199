using System;
using System.Collections.Generic;
using Melteria.Masterdata.Args.Provider;
using Melteria.Masterdata.Enums;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// this entity will be used to store  the provider data
/// </summary>
public class ProviderEntity : FullAuditedAggregateRoot<Guid>, IHasExtraProperties, IMultiTenant
{
    /// <summary>
    /// Reference to Tenant ID
    /// </summary>
    public Guid? TenantId { get; internal set; }
    /// <summary>
    /// Provider Name
    /// </summary>
    public string Name { get; internal set; }
    /// <summary>
    /// Provider Secondary Language Name
    /// </summary>
    public string SecondaryLanguageName { get; internal set; }
    /// <summary>
    /// Provider Code
    /// </summary>
    public string Code { get; internal set; }
    /// <summary>
    /// Provider Phone Number
    /// </summary>
    public string PhoneNumber { get; internal set; }
    /// <summary>
    /// Is Active 
    /// </summary>
    public bool IsActive { get; internal set; }
    /// <summary>
    /// Auto Renewal
    /// </summary>
    public bool AutoRenewal { get; internal set; }
    /// <summary>
    /// Contract Start Date
    /// </summary>
    public DateTime ContractStartDate { get; internal set; }
    /// <summary>
    /// Contract Expire Date
    /// </summary>
    public DateTime ContractExpireDate { get; internal set; }
    /// <summary>
    /// Payment Type
    /// </summary>
    public PaymentTypeEnum PaymentType { get; internal set; }
    /// <summary>
    /// Address Line
    /// </summary>
    public string AddressLine { get; internal set; }
    /// <summary>
    /// Visit Minimum Paid Percentage
    /// </summary>
    public decimal VisitMinimumPaidPercentage { get; internal set; }
    /// <summary>
    /// Maximum Services Number
    /// </summary>
    public int MaximumServicesNumber { get; internal set; }
    /// <summary>
    /// Notification Skipped
    /// </summary>
    public bool NotificationSkipped { get; internal set; }
    /// <summary>
    /// Payment Notification Allowed
    /// </summary>
    public bool PaymentNotificationAllowed { get; internal set; } = true;
    /// <summary>
    /// Portal Login Access
    /// </summary>
    public bool PortalLoginAccess { get; internal set; }
    /// <summary>
    /// Portal Login User Name
    /// </summary>
    public string PortalLoginUserName { get; internal set; }
    /// <summary>
    /// Portal Login Password
    /// </summary>
    public string PortalLoginPassword { get; internal set; }
    /// <summary>
    /// Maximum Coverage Limit Per Request
    /// </summary>
    public decimal MaximumCoverageLimitPerRequest { get; internal set; }
    /// <summary>
    /// Maximum Coverage Limit Patient Per Month
    /// </summary>
    public decimal MaximumCoverageLimitPatientPerMonth { get; internal set; }
    /// <summary>
    /// Maximum Coverage Limit Patient Per Year
    /// </summary>
    public decimal MaximumCoverageLimitPatientPerYear { get; internal set; }
    /// <summary>
    /// Maximum Request Limit Per Patient
    /// </summary>
    public int MaximumRequestLimitPerPatient { get; internal set; }
    /// <summary>
    /// Maximum Annual Limit Active
    /// </summary>
    public bool MaximumAnnualLimitActive { get; internal set; }
    /// <summary>
    /// Maximum Annual Limit
    /// </summary>
    public decimal MaximumAnnualLimit { get; internal set; }
    /// <summary>
    /// Deduction Tax Percentage
    /// </summary>
    public decimal DeductionTaxPercentage { get; internal set; }
    /// <summary>
    /// Tax Id
    /// </summary>
    public string TaxId { get; internal set; }
    /// <summary>
    /// Show In List If Not Active
    /// </summary>
    public bool ShowInListIfNotActive { get; internal set; }
    /// <summary>
    /// Inactive Notice
    /// </summary>
    public string InactiveNotice { get; internal set; }
    /// <summary>
    /// ERP Integration Code
    /// </summary>
    public string ERPIntegrationCode { get; internal set; }
    /// <summary>
    /// E-Invoice Integration Code
    /// </summary>
    public string EinvoiceIntegrationCode { get; internal set; }
    /// <summary>
    /// Provider Claims Portal URL
    /// </summary>
    public string ProviderClaimsPortalURL { get; internal set; }
    /// <summary>
    /// Contract File
    /// </summary>
    public ProviderContractFileValueObject ContractFile { get; internal set; }
    /// <summary>
    /// Collection Of Branches
    /// </summary>
    public IReadOnlyCollection<ProviderBranchPortalDataEntity> BranchPortalData => branchPortalData;
    /// <summary>
    /// ProvideR Address
    /// </summary>
    public ProviderAddressValueObject Address { get; internal set; }
    /// <summary>
    /// Collection Of Related Additional Info
    /// </summary>
    public IReadOnlyCollection<ProviderAdditionalInfoValueObject> AdditionalInfo => additionalInfo;
    /// <summary>
    /// Collection OF ProviderLogs
    /// </summary>
    public IReadOnlyCollection<ProviderLogValueObject> ProviderLogsList => providerLogsList;
    /// <summary>
    /// Collection Of Responsible Sales related to the provider
    /// </summary>
    public IReadOnlyCollection<ProviderResponsibleSalesValueObject> ResponsibleSales => responsibleSales;
    /// <summary>
    /// Collection Of Documents related ot the provider
    /// </summary>
    public IReadOnlyCollection<ProviderDocumentValueObject> Documents => documents;
    /// <summary>
    /// Suspend Job Order
    /// </summary>
    public bool SuspendJobOrder { get; internal set; }
    /// <summary>
    /// Suspend Reporting Process
    /// </summary>
    public bool SuspendReportingProcess { get; internal set; }
    /// <summary>
    /// Suspend Delivery Process
    /// </summary>
    public bool SuspendDeliveryProcess { get; internal set; }
    /// <summary>
    /// Collection Of Extra Inputs
    /// </summary>
    public IReadOnlyCollection<ProviderExtraInputEntity> ExtraInputs => extraInputs;
    /// <summary>
    /// Autogenerated Claim
    /// </summary>
    public bool AutoGeneratedClaim { get; internal set; }

    /// <summary>
    /// readonly branch portal data private collection
    /// </summary>
    private readonly List<ProviderBranchPortalDataEntity> branchPortalData = [];
    /// <summary>
    /// readonly additional info private collection
    /// </summary>
    private readonly List<ProviderAdditionalInfoValueObject> additionalInfo = [];
    /// <summary>
    /// readonly provider logs private collection
    /// </summary>
    private readonly List<ProviderLogValueObject> providerLogsList = [];    
    /// <summary>
    /// readonly ResponsibleSales private collection
    /// </summary>

    private readonly List<ProviderResponsibleSalesValueObject> responsibleSales = [];
    /// <summary>
    /// readonly Documents private collection
    /// </summary>
    private readonly List<ProviderDocumentValueObject> documents = [];
    /// <summary>
    /// readonly Extrainputs private collection
    /// </summary>
    private readonly List<ProviderExtraInputEntity> extraInputs = [];

    /// <summary>
    /// Constructor to init the entity with null values,Only Entity Framework Core can call this constructor.
    /// </summary>
    private ProviderEntity()
    {
        /* This constructor is for deserialization / ORM purpose */
    }

    /// <summary>
    /// Constructor to init the entity with the given id
    /// </summary>
    /// <param name="id">Provider ID</param>
    private ProviderEntity(Guid id) : base(id)
    {
    }

    /// <summary>
    /// Create provider function
    /// </summary>
    /// <param name="args">CreateProviderArgs</param>
    /// <returns>ProviderEntity</returns>
    public static ProviderEntity Create(CreateProviderArgs args)
    {
        // Builds a new provider with the id from the args. TenantId is not set here, and every
        // collection starts empty until one of the Add methods fills it.
        // PaymentNotificationAllowed defaults to true but is always overwritten by the args value.
        return new ProviderEntity(args.Id)
        {
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Code = args.Code,
            PhoneNumber = args.PhoneNumber,
            IsActive = args.IsActive,
            AutoRenewal = args.AutoRenewal,
            ContractStartDate = args.ContractStartDate,
            ContractExpireDate = args.ContractExpireDate,
            AddressLine = args.AddressLine,
            VisitMinimumPaidPercentage = args.VisitMinimumPaidPercentage,
            MaximumServicesNumber = args.MaximumServicesNumber,
            PortalLoginAccess = args.PortalLoginAccess,
            PortalLoginUserName = args.PortalLoginUserName,
            PortalLoginPassword = args.PortalLoginPassword,
            NotificationSkipped = args.NotificationSkipped,
            PaymentNotificationAllowed = args.PaymentNotificationAllowed,
            PaymentType = args.PaymentType,
            MaximumCoverageLimitPatientPerMonth = args.MaximumCoverageLimitPatientPerMonth,
            MaximumCoverageLimitPatientPerYear = args.MaximumCoverageLimitPatientPerYear,
            MaximumCoverageLimitPerRequest = args.MaximumCoverageLimitPerRequest,
            MaximumRequestLimitPerPatient = args.MaximumRequestLimitPerPatient,
            MaximumAnnualLimitActive = args.MaximumAnnualLimitActive,
            MaximumAnnualLimit = args.MaximumAnnualLimit,
            DeductionTaxPercentage = args.DeductionTaxPercentage,
            TaxId = args.TaxId,
            ShowInListIfNotActive = args.ShowInListIfNotActive,
            InactiveNotice = args.InactiveNotice,
            ERPIntegrationCode = args.ERPIntegrationCode,
            EinvoiceIntegrationCode = args.EinvoiceIntegrationCode,
            ProviderClaimsPortalURL = args.ProviderClaimsPortalURL,
            SuspendJobOrder = args.SuspendJobOrder,
            SuspendReportingProcess = args.SuspendReportingProcess,
            SuspendDeliveryProcess = args.SuspendDeliveryProcess,
            Address = ProviderAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName),
            ContractFile = args.ContractFileId != null && args.ContractFileName != null ? ProviderContractFileValueObject.Create(args.ContractFileId.Value, args.ContractFileName) : null,
            AutoGeneratedClaim = args.AutoGeneratedClaim,
        };
    }
    /// <summary>
    /// Add provider additional info function
    /// </summary>
    /// <param name="ProviderAdditionalInfoValueObject">ProviderAdditionalInfoValueObject</param>
    public void AddProviderAdditionalInfo(ProviderAdditionalInfoValueObject ProviderAdditionalInfoValueObject)
    {
        // Appends one item without clearing, so adding the same info twice keeps both copies.
        additionalInfo.Add(ProviderAdditionalInfoValueObject);
    }
    /// <summary>
    /// Remove provider additional info function
    /// </summary>
    public void RemoveProviderAdditionalInfo()
    {
        // Removes all additional info in one step; there is no removal of a single item.
        additionalInfo.Clear();
    }

    /// <summary>
    /// Add provider additional info lis
    /// </summary>
    /// <param name="ProviderAdditionalInfoList">IReadOnlyCollection<ProviderAdditionalInfoValueObject></param>
    public void AddProviderAdditionalInfoList(IReadOnlyCollection<ProviderAdditionalInfoValueObject> ProviderAdditionalInfoList)
    {
        // Replaces the whole list: clear first, then add, so an empty collection leaves none. A
        // null collection throws from AddRange after the clear has already run.
        additionalInfo.Clear();
        additionalInfo.AddRange(ProviderAdditionalInfoList);
    }
    /// <summary>
    /// Function to add provider log
    /// </summary>
    /// <param name="ProviderLog">ProviderLogValueObject</param>
    public void AddProviderLog(ProviderLogValueObject ProviderLog)
    {
        // Logs are only ever appended; no method in this class removes or replaces them.
        providerLogsList.Add(ProviderLog);
    }
    /// <summary>
    /// Function to add list of provider logs
    /// </summary>
    /// <param name="ProviderLogs">List<ProviderLogValueObject></param>
    public void AddProviderLogs(List<ProviderLogValueObject> ProviderLogs)
    {
        // Appends the given logs after any existing ones without clearing or removing duplicates.
        providerLogsList.AddRange(ProviderLogs);
    }
    /// <summary>
    /// Add branch portal data to the provider portal data list
    /// </summary>
    /// <param name="providerBranchPortalDataEntity">List<ProviderBranchPortalDataEntity></param>
    public void AddProviderBranchPortalData(List<ProviderBranchPortalDataEntity> providerBranchPortalDataEntity)
    {
        // Replace semantics, the same as AddProviderAdditionalInfoList: existing branches are
        // dropped before the new list is added.
        branchPortalData.Clear();
        branchPortalData.AddRange(providerBranchPortalDataEntity);
    }
    /// <summary>
    /// Remove provider branch portal data related
    /// </summary>
    public void RemoveProviderBranchPortalData()
    {
        // Drops all branch entries and, with them, the portal data each one holds.
        branchPortalData.Clear();
    }
    /// <summary>
    /// Add list of responsible sales to the provider
    /// </summary>
    /// <param name="providerResponsibleSalesValueObject">IReadOnlyCollection<ProviderResponsibleSalesValueObject></param>
    public void AddProviderResponsibleSales(IReadOnlyCollection<ProviderResponsibleSalesValueObject> providerResponsibleSalesValueObject)
    {
        // The new list fully replaces the old one, so an empty collection leaves no responsible
        // sales.
        responsibleSales.Clear();
        responsibleSales.AddRange(providerResponsibleSalesValueObject);
    }
    /// <summary>
    /// Clear responsible sales
    /// </summary>
    public void RemoveProviderResponsibleSales()
    {
        // Clears every responsible sales entry of the provider.
        responsibleSales.Clear();
    }
    /// <summary>
    /// Add list of provider documents to the provider
    /// </summary>
    /// <param name="providerDocumentValueObject">IReadOnlyCollection<ProviderDocumentValueObject></param>
    public void AddProviderDocuments(IReadOnlyCollection<ProviderDocumentValueObject> providerDocumentValueObject)
    {
        // The new documents fully replace the current ones rather than being merged with them.
        documents.Clear();
        documents.AddRange(providerDocumentValueObject);
    }
    /// <summary>
    /// remove the provider documents
    /// </summary>
    public void RemoveProviderDocuments()
    {
        // Leaves the provider with no documents; the contract file is a separate property and is
        // not affected.
        documents.Clear();
    }
    /// <summary>
    /// Add list of provider extra inputs to the provider
    /// </summary>
    /// <param name="providerExtraInputList">IReadOnlyCollection<ProviderExtraInputEntity></param>
    public void AddProviderExtraInputs(IReadOnlyCollection<ProviderExtraInputEntity> providerExtraInputList)
    {
        // Unlike the other list setters this one appends without clearing, so calling it twice
        // keeps both sets of extra inputs.
        extraInputs.AddRange(providerExtraInputList);
    }
}
