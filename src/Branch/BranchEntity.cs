/*
 * Models a branch as a multi-tenant, fully audited aggregate that owns five child lists:
 * responsible users, extra info, two kinds of router address, and working times. Each list sits in
 * a private field and is exposed only as a read-only view, so changes must go through the entity's
 * methods. Most of those methods replace a whole list by clearing it and then adding the new
 * items, so passing an empty collection empties it. The scalar properties have public setters,
 * which BranchManager uses to apply partial updates.
 */
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Args.Branch;
using Melteria.Masterdata.Args.Shared;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Branch;

public class BranchEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public string Code { get; set; } = default!;
    public string Name { get; set; } = default!;
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool IsActive { get; set; }
    public string? Address { get; set; }
    public string? PacsRouterAEtitle { get; set; }
    public string? IntegrationCode { get; set; }
    public GeoLocation? MapsLocation { get; set; }
    public BranchDefaultCoverageValueObject? DefaultCoverage { get; set; }
    /// <summary>
    /// Each of these read-only properties returns the live backing list typed as
    /// IReadOnlyCollection. Callers see later changes but cannot add or remove through it.
    /// </summary>
    public IReadOnlyCollection<BranchLocalUserValueObject> ResponsiblePersonals => responsiblePersonal;
    public IReadOnlyCollection<BranchAdditionalInfoValueObject> AdditionalInfo => additionalInfo;
    public IReadOnlyCollection<BranchPacsRouterRealIPValueObject> PacsRouterRealIPs => pacsRouterRealIPs;
    public IReadOnlyCollection<BranchPacsRouterLocalIPValueObject> PacsRouterLocalIPs => pacsRouterLocalIPs;
    public IReadOnlyCollection<BranchWorkingTimeValueObject> WorkingTimes => workingTimes;

    /// <summary>
    /// Each list starts empty at construction, so the views above are never null, even for a branch
    /// built without any child values.
    /// </summary>
    private readonly List<BranchLocalUserValueObject> responsiblePersonal = [];
    private readonly List<BranchAdditionalInfoValueObject> additionalInfo = [];
    private readonly List<BranchPacsRouterRealIPValueObject> pacsRouterRealIPs = [];
    private readonly List<BranchPacsRouterLocalIPValueObject> pacsRouterLocalIPs = [];
    private readonly List<BranchWorkingTimeValueObject> workingTimes = [];

    private BranchEntity(Guid id)
        : base(id)
    {
    }

    /// <summary>
    /// The router addresses come from args; the other collections start empty and the manager fills
    /// working times and extra info in later steps. Args.DefaultCoverage being null leaves the branch
    /// with no coverage.
    /// </summary>
    public static BranchEntity Create(CreateBranchArgs args)
    {
        var entity = new BranchEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive,
            Address = args.Address,
            IntegrationCode = args.IntegrationCode,
            MapsLocation = args.MapsLocation,
            PacsRouterAEtitle = args.PacsRouterAEtitle,
            DefaultCoverage = args.DefaultCoverage != null
                ? BranchDefaultCoverageValueObject.Create(
                        args.DefaultCoverage.ProviderId,
                        args.DefaultCoverage.ProviderCode,
                        args.DefaultCoverage.ProviderName,
                        args.DefaultCoverage.CoveragePlanId,
                        args.DefaultCoverage.CoveragePlanCode,
                        args.DefaultCoverage.CoveragePlanName)
                : null
        };
        // Local addresses are added before real ones. Each address string becomes a value object
        // stamped with the new branch's Id and Code, so a later code change leaves these copies
        // holding the old code until the lists are rebuilt.
        entity.AddPacsRouterLocalIPs(args.PacsRouterLocalIP.Select(x => BranchPacsRouterLocalIPValueObject.Create(args.Id, args.Code, x)).ToList());
        entity.AddPacsRouterRealIPs(args.PacsRouterRealIP.Select(x => BranchPacsRouterRealIPValueObject.Create(args.Id, args.Code, x)).ToList());
        return entity;
    }

    /// <summary>
    /// Unlike the list setter below, this appends one item and keeps the existing ones, so repeated
    /// calls can add the same entry twice.
    /// </summary>
    public void AddBranchAdditionalInfo(BranchAdditionalInfoValueObject branchAdditionalInfoValueObject)
    {
        additionalInfo.Add(branchAdditionalInfoValueObject);
    }

    public void RemoveBranchAdditionalInfo()
    {
        additionalInfo.Clear();
    }

    /// <summary>
    /// Replaces the whole extra info list. Because it clears first, an empty input leaves the
    /// branch with no extra info.
    /// </summary>
    public void AddBranchAdditionalInfoList(IReadOnlyCollection<BranchAdditionalInfoValueObject> branchAdditionalInfoList)
    {
        additionalInfo.Clear();
        additionalInfo.AddRange(branchAdditionalInfoList);
    }

    public void AddPacsRouterRealIPs(IReadOnlyCollection<BranchPacsRouterRealIPValueObject> pacsRouterRealIPList)
    {
        pacsRouterRealIPs.Clear();
        pacsRouterRealIPs.AddRange(pacsRouterRealIPList);
    }
    public void RemovePacsRouterRealIPs()
    {
        pacsRouterRealIPs.Clear();
    }

    public void AddPacsRouterLocalIPs(IReadOnlyCollection<BranchPacsRouterLocalIPValueObject> pacsRouterLocalIPList)
    {
        pacsRouterLocalIPs.Clear();
        pacsRouterLocalIPs.AddRange(pacsRouterLocalIPList);
    }
    public void RemovePacsRouterLocalIPs()
    {
        pacsRouterLocalIPs.Clear();
    }

    /// <summary>
    /// Replaces all working times. The router address setters and the responsible user setter
    /// follow the same clear-then-add pattern.
    /// </summary>
    public void AddBranchWorkingTimes(IReadOnlyCollection<BranchWorkingTimeValueObject> workingTimeslist)
    {
        workingTimes.Clear();
        workingTimes.AddRange(workingTimeslist);
    }
    public void RemoveBranchWorkingTimes()
    {
        workingTimes.Clear();
    }

    public void AddResponsiblePersonal(IReadOnlyCollection<BranchLocalUserValueObject> responsiblePersonalList)
    {
        responsiblePersonal.Clear();
        responsiblePersonal.AddRange(responsiblePersonalList);
    }
    /// <summary>
    /// Removes only the first element that List.Remove matches and does nothing if none matches.
    /// The other entries stay.
    /// </summary>
    public void RemoveResponsiblePersonal(BranchLocalUserValueObject responsiblePersonalValueObject)
    {
        responsiblePersonal.Remove(responsiblePersonalValueObject);
    }
    public void RemoveAllResponsiblePersonal()
    {
        responsiblePersonal.Clear();
    }
}
