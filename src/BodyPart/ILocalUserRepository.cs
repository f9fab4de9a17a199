/*
 * Extends the generic local-user repository with one method returning a composable query,
 * accepting an optional cancellation token.
 */
using System;
using System.Linq;
using System.Threading;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.BodyPart;

public interface ILocalUserRepository : IRepository<LocalUserEntity, Guid>
{
    System.Threading.Tasks.Task<IQueryable<LocalUserEntity>> GetQueryableWithNoTrackingAsync(CancellationToken cancellationToken = default);
}
