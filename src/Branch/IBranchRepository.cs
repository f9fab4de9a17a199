/*
 * A branch repository contract that adds a composable query with an optional cancellation token to
 * generic CRUD. It also declares four update operations, each taking an id together with either
 * args or code and name strings.
 */
using System;
using System.Linq;
using System.Threading;
using Melteria.Masterdata.Args.AdditionalInfo;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.Branch;

public interface IBranchRepository : IRepository<BranchEntity, Guid>
{
    System.Threading.Tasks.Task<IQueryable<BranchEntity>> GetQueryableWithNoTrackingAsync(CancellationToken cancellationToken = default);

    System.Threading.Tasks.Task UpdateBranchAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args);
    
    System.Threading.Tasks.Task UpdateBranchDefaultCoverageProviderAsync(Guid providerId, string providerCode, string providerName);
    
    System.Threading.Tasks.Task UpdateBranchDefaultCoveragePlanAsync(Guid coveragePlanId, string coveragePlanCode, string coveragePlanName);
    
    System.Threading.Tasks.Task UpdateBranchLocalUserAsync(Guid userId, string userName);
}
