using Melteria.Masterdata.Room;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreRoomRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, RoomEntity, Guid>(dbContext), IRoomRepository
{
    /// <summary>Rewrites the branch code and name on every room of that branch.</summary>
    public async Task UpdateRoomBranchAsync(Guid id, string code, string name)
        => await SetBranchAsync(id, id, code, name);

    /// <summary>
    /// The rooms of that branch keep a blank branch (empty id, code and name): the room's branch
    /// is not nullable.
    /// </summary>
    public async Task DeleteRoomBranchAsync(Guid id)
        => await SetBranchAsync(id, Guid.Empty, string.Empty, string.Empty);

    private async Task SetBranchAsync(Guid branchId, Guid newId, string code, string name)
    {
        foreach (var room in await DbContext.Set<RoomEntity>().Where(x => x.Branch.BranchId == branchId).ToListAsync())
        {
            room.Branch = RoomBranchValueObject.Create(newId, code, name);
        }
        await DbContext.SaveChangesAsync();
    }
}
