/*
 * Fills master-data tables with starting rows when the application's data seeding runs. SeedAsync
 * calls one step per table in a fixed order. Each step first checks whether its data is already
 * there and inserts only when it is not, so seeding can run again without duplicating rows. The
 * lookup tables built from enums get one row per enum member, holding its numeric value and its
 * name. The other tables get fixed literal rows whose Guid keys come from the injected generator.
 */
using Melteria.Masterdata.AdditionalInfoType;

using Melteria.Masterdata.Args.AdditionalInfoType;
using Melteria.Masterdata.Args.Branch;
using Melteria.Masterdata.Args.Provider;
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.EnumEntity;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.ModalityGroup;
using Melteria.Masterdata.Provider;

using Microsoft.EntityFrameworkCore;

using System.Linq;

using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Guids;

namespace Melteria.Masterdata.DataSeed;

public class MasterdataDataSeederContributor : IDataSeedContributor, ITransientDependency
{
    /// <summary>
    /// Supplies the Guid keys for every Guid-keyed entity created below, so ids are made here
    /// rather than by the database.
    /// </summary>
    private readonly IGuidGenerator GuidGenerator;
    private readonly IRepository<AdditionalInfoTypeEntity, Guid> AdditionalInfoTypeRepository;
    /// <summary>
    /// This is the only enum repository given an explicit byte key type; the others use the
    /// single-parameter repository form.
    /// </summary>
    private readonly IRepository<ServicePriceTypeEnumEntity, byte> ServicePriceTypeEnumRepository;
    private readonly IRepository<ObligatorinessEnumEntity> ObligatorinessEnumRepository;
    private readonly IRepository<PriorityEnumEntity> PriorityEnumRepository;
    private readonly IRepository<ReportStatusEnumEntity> ReportStatusEnumRepository;
    private readonly IRepository<GenderEnumEntity> GenderEnumRepository;
    private readonly IRepository<ServiceTypeEnumEntity> ServiceTypeEnumRepository;
    private readonly IRepository<ModalityGroupEntity, Guid> ModalityGroupRepository;
    private readonly IRepository<BranchEntity, Guid> BranchRepository;
    private readonly IRepository<ProviderEntity, Guid> ProviderRepository;

    /// <summary>
    /// All collaborators are injected; the constructor only stores them and does no database work.
    /// </summary>
    public MasterdataDataSeederContributor(
        IGuidGenerator guidGenerator,
        IRepository<AdditionalInfoTypeEntity, Guid> additionalInfoTypeRepository,
        IRepository<ServicePriceTypeEnumEntity, byte> servicePriceTypeEnumRepository,
        IRepository<ObligatorinessEnumEntity> obligatorinessEnumRepository,
        IRepository<PriorityEnumEntity> priorityEnumRepository,
        IRepository<ReportStatusEnumEntity> reportStatusEnumRepository,
        IRepository<ServiceTypeEnumEntity> serviceTypeEnumRepository,
        IRepository<ModalityGroupEntity, Guid> modalityGroupRepository,
        IRepository<GenderEnumEntity> genderEnumRepository,
        IRepository<ProviderEntity, Guid> providerRepository,
        IRepository<BranchEntity, Guid> branchRepository)
    {
        GuidGenerator = guidGenerator;
        AdditionalInfoTypeRepository = additionalInfoTypeRepository;
        ServicePriceTypeEnumRepository = servicePriceTypeEnumRepository;
        ObligatorinessEnumRepository = obligatorinessEnumRepository;
        PriorityEnumRepository = priorityEnumRepository;
        ReportStatusEnumRepository = reportStatusEnumRepository;
        ServiceTypeEnumRepository = serviceTypeEnumRepository;
        ModalityGroupRepository = modalityGroupRepository;
        GenderEnumRepository = genderEnumRepository;
        BranchRepository = branchRepository;
        ProviderRepository = providerRepository;
    }

    /// <summary>
    /// The context argument is not read, so every step seeds the same data whatever tenant or
    /// properties the caller passes. The steps run one after another in this order, and each one's
    /// guard is independent of the others.
    /// </summary>
    public async Task SeedAsync(DataSeedContext context)
    {
        await ObligatorinessEnumAsync();
        await ServicePriceTypeEnumAsync();
        await ServiceTypeEnumAsync();
        await PriorityEnumAsync();
        await ReportStatusEnumAsync();
        await AdditionalInfoTypeAsync();
        await ModalityGroupAsync();
        await GenderEnumAsync();
        await BranchAsync();
        await ProviderAsync();
    }
    private async Task ObligatorinessEnumAsync()
    {
        // The table is seeded only when it is completely empty, so an enum member added after the
        // first run is never inserted by this step.
        if (await ObligatorinessEnumRepository.GetCountAsync() == 0)
        {
            List<ObligatorinessEnumEntity> ObligatorinessEnumEntities = new List<ObligatorinessEnumEntity>();
            var values = Enum.GetValues(typeof(ObligatorinessEnum));
            // The foreach casts each boxed enum value to byte, which only works when the enum's
            // underlying type is byte; any other underlying type throws an InvalidCastException
            // here.
            foreach (byte value in values)
            {
                // Each row pairs the member's numeric value with its declared name, so a member
                // with value 2 named Mandatory is stored as (2, "Mandatory").
                ObligatorinessEnumEntities.Add(ObligatorinessEnumEntity.Create(value, Enum.GetName(typeof(ObligatorinessEnum), value)));
            }
            await ObligatorinessEnumRepository.InsertManyAsync(ObligatorinessEnumEntities);
        }
    }
    private async Task ServicePriceTypeEnumAsync()
    {
        // Same empty-table rule as the obligatoriness step: rows are written only on the first run
        // against an empty table.
        if (await ServicePriceTypeEnumRepository.GetCountAsync() == 0)
        {
            List<ServicePriceTypeEnumEntity> servicePriceTypeEnumEntities = new List<ServicePriceTypeEnumEntity>();
            var values = Enum.GetValues(typeof(ServicePriceTypeEnum));
            foreach (byte value in values)
            {
                servicePriceTypeEnumEntities.Add(ServicePriceTypeEnumEntity.Create(value, Enum.GetName(typeof(ServicePriceTypeEnum), value)));
            }
            await ServicePriceTypeEnumRepository.InsertManyAsync(servicePriceTypeEnumEntities);
        }
    }
    private async Task ServiceTypeEnumAsync()
    {
        // Follows the same pattern as the steps above: an empty-table guard, one row per enum
        // member, and a single batch insert.
        if (await ServiceTypeEnumRepository.GetCountAsync() == 0)
        {
            List<ServiceTypeEnumEntity> serviceTypeEnumEntities = new List<ServiceTypeEnumEntity>();
            var values = Enum.GetValues(typeof(ServiceTypeEnum));
            foreach (byte value in values)
            {
                serviceTypeEnumEntities.Add(ServiceTypeEnumEntity.Create(value, Enum.GetName(typeof(ServiceTypeEnum), value)));
            }
            await ServiceTypeEnumRepository.InsertManyAsync(serviceTypeEnumEntities);
        }
    }
    private async Task PriorityEnumAsync()
    {
        if (await PriorityEnumRepository.GetCountAsync() == 0)
        {
            List<PriorityEnumEntity> priorityEnumEntities = new List<PriorityEnumEntity>();
            // The enum here is Priority, not a name ending in Enum, so the type read by GetValues
            // and the one read by GetName must stay the same type.
            var values = Enum.GetValues(typeof(Priority));
            foreach (byte value in values)
            {
                priorityEnumEntities.Add(PriorityEnumEntity.Create(value, Enum.GetName(typeof(Priority), value)));
            }
            await PriorityEnumRepository.InsertManyAsync(priorityEnumEntities);
        }
    }
    private async Task ReportStatusEnumAsync()
    {
        // Report statuses are seeded from ReportStatusEnum in the same way; a partly filled table
        // is left as it is.
        if (await ReportStatusEnumRepository.GetCountAsync() == 0)
        {
            List<ReportStatusEnumEntity> reportStatusEnumEntities = new List<ReportStatusEnumEntity>();
            var values = Enum.GetValues(typeof(ReportStatusEnum));
            foreach (byte value in values)
            {
                reportStatusEnumEntities.Add(ReportStatusEnumEntity.Create(value, Enum.GetName(typeof(ReportStatusEnum), value)));
            }
            await ReportStatusEnumRepository.InsertManyAsync(reportStatusEnumEntities);
        }
    }
    private async Task GenderEnumAsync()
    {
        // Gender rows are added only when the table is empty; this step runs after the modality
        // groups in SeedAsync.
        if (await GenderEnumRepository.GetCountAsync() == 0)
        {
            List<GenderEnumEntity> genderEnumEntities = new List<GenderEnumEntity>();
            var values = Enum.GetValues(typeof(GenderEnum));
            foreach (byte value in values)
            {
                genderEnumEntities.Add(GenderEnumEntity.Create(value, Enum.GetName(typeof(GenderEnum), value)));
            }
            await GenderEnumRepository.InsertManyAsync(genderEnumEntities);
        }
    }
    private async Task ModalityGroupAsync()
    {
        // The four modality group codes are literals rather than an enum, so changing this list
        // affects only databases that have not been seeded yet.
        if (await ModalityGroupRepository.GetCountAsync() == 0)
        {
            List<ModalityGroupEntity> ModalityGroups = new()
            {
                ModalityGroupEntity.Create(GuidGenerator.Create(),"CT"),
                ModalityGroupEntity.Create(GuidGenerator.Create(),"PT"),
                ModalityGroupEntity.Create(GuidGenerator.Create(),"US"),
                ModalityGroupEntity.Create(GuidGenerator.Create(),"XRAY")
            };
            await ModalityGroupRepository.InsertManyAsync(ModalityGroups);
        }
    }
    private async Task AdditionalInfoTypeAsync()
    {
        // This guard uses CountAsync over the repository query instead of GetCountAsync, but it
        // has the same effect: nothing is inserted once any row exists.
        if (await AdditionalInfoTypeRepository.CountAsync() == 0)
        {
            var additionalInfoTypeSeedValues = new[] { "Mobile", "SocialNumber", "Email", "Address1", "Address2", "Tel1", "Tel2" };

            foreach (var additionalInfoTypeSeedValue in additionalInfoTypeSeedValues)
            {
                // Each name gets its own create-args object. All five obligatoriness fields are
                // set to Mandatory for every type.
                var additionalInfoTypeCreateArgs = new CreateAdditionalInfoTypeArgs
                {
                    Id = GuidGenerator.Create(),
                    Name = additionalInfoTypeSeedValue,
                    ValidationRegex = additionalInfoTypeSeedValue == "Mobile" ? "^[0-9]{11}$" : null,
                    UserObligatoriness = ObligatorinessEnum.Mandatory,
                    PatientObligatoriness = ObligatorinessEnum.Mandatory,
                    BranchObligatoriness = ObligatorinessEnum.Mandatory,
                    RegisterationObligatoriness = ObligatorinessEnum.Mandatory,
                    ProviderObligatoriness = ObligatorinessEnum.Mandatory,
                };
                // Rows are inserted one at a time inside the loop rather than batched, so there is
                // one repository call per seed name.
                await AdditionalInfoTypeRepository.InsertAsync(AdditionalInfoTypeEntity.Create(additionalInfoTypeCreateArgs));
            }
        }
    }
    /// <summary>
    /// This method is public but is also called by SeedAsync; calling it again adds nothing once a
    /// default branch exists.
    /// </summary>
    public async Task BranchAsync()
    {
        // The name check ignores case and surrounding spaces, so an existing branch named "
        // DEFAULT " also stops the insert.
        if (!await BranchRepository.AnyAsync(x => x.Name.ToLower().Trim() == "default"))
        {
            // Both PACS router IP lists hold only the loopback address, and the map location is
            // the fixed pair (1, 1).
            await BranchRepository.InsertAsync(BranchEntity.Create(new CreateBranchArgs
            {
                Id = GuidGenerator.Create(),
                Name = "Default",
                IsActive = true,
                Code = "Default001",
                IntegrationCode = "Default001",
                Address = "Default001 Addess",
                PacsRouterAEtitle = "Default",
                MapsLocation = new(1, 1),
                Description = "Default",
                PacsRouterLocalIP = new() { "127.0.0.1" },
                PacsRouterRealIP = new() { "127.0.0.1" },
                SecondaryLanguageName = "Default",
            }));
        }
    }

    public async Task ProviderAsync()
    {
        // This looks up the name exactly, with no lowering or trimming, unlike the branch check
        // above.
        var provider = await ProviderRepository
            .FirstOrDefaultAsync(x => x.Name == "Referring Physician");

        if (provider == null)
        {
            // InsertAsync returns the stored entity, which is kept so the extra flag can be set on
            // it next.
            var insertedProvider = await ProviderRepository.InsertAsync(ProviderEntity.Create(new CreateProviderArgs
            {
                Id = GuidGenerator.Create(),
                Name = "Referring Physician",
                IsActive = true,
                Code = string.Empty,
                StateName = "default",
                AddressLine = "Default001 Addess",
                SecondaryLanguageName = "Referring Physician",
                ContractFileName = "Default001",
                ContractExpireDate = DateTime.Now.AddYears(1000),
                ContractStartDate = DateTime.Now,
                VisitMinimumPaidPercentage = 10,
                MaximumServicesNumber = 15,
                PortalLoginAccess = false,
                NotificationSkipped = false,
                PaymentType = PaymentTypeEnum.PerStudy,
                MaximumCoverageLimitPatientPerMonth = 10,
                MaximumCoverageLimitPatientPerYear = 10,
                MaximumCoverageLimitPerRequest = 20,
                MaximumRequestLimitPerPatient = 20,
                TaxId = String.Empty,
                ShowInListIfNotActive = false,
                InactiveNotice = String.Empty,
                ERPIntegrationCode = String.Empty,
                EinvoiceIntegrationCode = String.Empty,
                ProviderClaimsPortalURL = String.Empty,
                SuspendJobOrder = false,
                SuspendReportingProcess = false,
                SuspendDeliveryProcess = false,
                PhoneNumber = "0000000000",
                RegionId = Guid.Empty,
                CountryId = Guid.Empty,
                CityId = Guid.Empty,
                StateId = Guid.Empty,
                RegionName = string.Empty,
                CountryName = string.Empty,
                CityName = string.Empty,
                
            }));

            // The ReferringPhysician flag is not one of the create arguments, so it is stored as
            // an extra property after the insert. The UpdateAsync call that follows writes that
            // change to the database.
            insertedProvider.SetProperty("ReferringPhysician", true);
            await ProviderRepository.UpdateAsync(insertedProvider);
        }
    }
}
