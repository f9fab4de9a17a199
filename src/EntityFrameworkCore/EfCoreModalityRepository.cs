/*
 * Rewrites the branch and room copies held by modalities after a branch or room changes. Each
 * method loads the matching modalities, gives each one a fresh copy and saves them all in one
 * call.
 */
using Melteria.Masterdata.Args.Modality;
using Melteria.Masterdata.Modality;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Melteria.Masterdata.EntityFrameworkCore;

public class EfCoreModalityRepository(MasterdataDbContext dbContext)
    : EfCoreRepository<MasterdataDbContext, ModalityEntity, Guid>(dbContext), IModalityRepository
{
    /// <summary>Rewrites the branch copy on every modality of that branch.</summary>
    public async Task UpdateBranchValueObjectAsync(ModalityValueObjectArgs branch)
    {
        foreach (var modality in await DbContext.Set<ModalityEntity>().Where(x => x.Branch.BranchId == branch.Id).ToListAsync())
        {
            modality.Branch = ModalityBranchValueObject.Create(branch);
        }
        await DbContext.SaveChangesAsync();
    }

    /// <summary>Rewrites the room copy on every modality in that room.</summary>
    public async Task UpdateRoomValueObjectAsync(ModalityValueObjectArgs room)
    {
        // The room copy is optional, so modalities without a room are excluded before RoomId is
        // compared.
        foreach (var modality in await DbContext.Set<ModalityEntity>().Where(x => x.Room != null && x.Room.RoomId == room.Id).ToListAsync())
        {
            modality.Room = ModalityRoomValueObject.Create(room);
        }
        await DbContext.SaveChangesAsync();
    }
}
