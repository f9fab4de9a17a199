/*
 * Extends the generic room repository with a branch update taking id, code and name, and a branch
 * delete by id.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.Room;

public interface IRoomRepository : IRepository<RoomEntity, Guid>
{
    System.Threading.Tasks.Task UpdateRoomBranchAsync(Guid id, string code, string name);
    System.Threading.Tasks.Task DeleteRoomBranchAsync(Guid id);
}
