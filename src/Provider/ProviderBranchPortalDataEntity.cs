using System;
using System.Collections.Generic;
using Melteria.Masterdata.Args.Provider;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// this entity will be used to store each branch portal data related to each provider
/// </summary>
public class ProviderBranchPortalDataEntity : Entity<long>, IHasCreationTime, IMayHaveCreator, IHasModificationTime
{
    /// <summary>
    /// Provider ID
    /// </summary>
    public Guid ProviderId { get; internal set; }
    /// <summary>
    /// Branch ID
    /// </summary>
    public Guid BranchId { get; internal set; }
    /// <summary>
    /// Branch Name
    /// </summary>
    public string BranchName { get; internal set; }
    /// <summary>
    /// Collection of related portal data
    /// </summary>
    public IReadOnlyCollection<BranchPortalDataValueObject> PortalData => portalData;
    /// <summary>
    /// Last modification time
    /// </summary>
    public DateTime? LastModificationTime { get; internal set; }
    /// <summary>
    /// Creator ID
    /// </summary>
    public Guid? CreatorId { get; internal set; }
    /// <summary>
    /// Creation time
    /// </summary>
    public DateTime CreationTime { get; internal set; }
    /// <summary>
    /// readonly branchportaldata private collection
    /// </summary>
    private readonly List<BranchPortalDataValueObject> portalData = [];
    /// <summary>
    /// Constructor to init the entity with null values,Only Entity Framework Core can call this constructor.
    /// </summary>
    private ProviderBranchPortalDataEntity()
    {
        /* This constructor is for deserialization / ORM purpose */
    }
    /// <summary>
    /// Create function to create branch portal data value object
    /// </summary>
    /// <param name="args">CreateProviderBranchPortaLDataArgs</param>
    /// <returns>ProviderBranchPortalDataEntity</returns>
    public static ProviderBranchPortalDataEntity Create(CreateProviderBranchPortaLDataArgs args)
    {
        // Portal data starts empty and is filled later through AddBranchPortalData. The long Id is
        // not taken from the args.
        return new ProviderBranchPortalDataEntity
        {
            ProviderId = args.ProviderId,
            BranchId = args.BranchId,
            BranchName = args.BranchName,
        };
    }
    /// <summary>
    /// Add branch portal list to the private branchportaldata collection
    /// </summary>
    /// <param name="branchPortalDataValueObject">BranchPortalDataValueObject</param>
    public void AddBranchPortalData(List<BranchPortalDataValueObject> branchPortalDataValueObject)
    {
        // Replaces rather than appends: the current items are cleared first, so an empty list
        // leaves no portal data and the given order is kept.
        portalData.Clear();
        portalData.AddRange(branchPortalDataValueObject);
    }
    /// <summary>
    /// Remove branch portal list related
    /// </summary>
    public void RemoveBranchPortalData()
    {
        // Leaves the branch with no portal data; the branch fields themselves are kept.
        portalData.Clear();
    }
}
