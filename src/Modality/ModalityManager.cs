/*
 * Domain service for modality records. It checks that code, name and common name are unique before
 * inserts and updates, writes through IModalityRepository, and publishes a local event with
 * tenant, modality id and current user after each successful create, update or delete. Most
 * methods report their outcome as a FluentResults Result instead of throwing, so callers check for
 * success. Several convert any exception into a failure carrying only the exception message. The
 * query methods return IQueryable sources that callers can filter further before anything runs.
 */
using FluentResults;
using Melteria.Masterdata.Args.Modality;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Modality
{
    public class ModalityManager(
        IModalityRepository modalityRepository, IStringLocalizer<Localization.MasterdataResource> localizer,
        ICurrentUser currentUser, ILocalEventBus localEventBus)
        : DomainService, IModalityManager
    {
        /// <summary>
        /// Copies the primary constructor parameter into a named field; the localizer, current user
        /// and event bus parameters are used directly.
        /// </summary>
        private readonly IModalityRepository ModalityRepository = modalityRepository;

        public async Task<Result<ModalityEntity>> GetAsync(Guid id)
        {
            // Any exception raised while loading the modality, including a failed lookup, comes
            // back as a failed result holding only the exception message.
            try
            {
                var modality = await ModalityRepository.GetAsync(id);
                return Result.Ok(modality);
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<List<Guid>> GetQuestionerFileIdsAsync(List<Guid> ModalityIds)
        {
            try
            {
                // File ids are gathered in input order, and duplicates are kept when two
                // modalities reference the same file or an id repeats.
                var fileIds = new List<Guid>();
                foreach (var id in ModalityIds)
                {
                    // Modalities are loaded one at a time, so there is one repository call per id
                    // in the list.
                    var modality = await ModalityRepository.GetAsync(id);
                    // Modalities with no questioner or with an empty FileId are skipped; for
                    // example, ids A and B, where only A has a questioner with FileId F, give the
                    // list [F].
                    if (modality is not null && modality.modalityQuestionerValueObject?.FileId is { } fileId && fileId != Guid.Empty)
                        fileIds.Add(modality.modalityQuestionerValueObject.FileId);
                }

                return fileIds;
            }
            catch (Exception exp)
            {
                // An exception anywhere in the loop discards the ids already gathered, so an empty
                // list comes back both on failure and when no modality has a file.
                return [];
            }
        }

        public async Task<bool> RemoveModalityQuestionerValueObjectAsync(Guid modalityId)
        {
            var modality = await ModalityRepository.GetAsync(modalityId);
            if (modality is null)
                return false;
            if (modality.modalityQuestionerValueObject != null)
            {
                // The questioner is blanked in place rather than set to null, leaving empty name
                // and path and Guid.Empty as id; GetQuestionerFileIdsAsync then skips this
                // modality because of the empty id.
                modality.modalityQuestionerValueObject.FileName = string.Empty;
                modality.modalityQuestionerValueObject.FilePath = string.Empty;
                modality.modalityQuestionerValueObject.FileId = Guid.Empty;
                await ModalityRepository.UpdateAsync(modality);
                return modality.modalityQuestionerValueObject.FileName == string.Empty;
            }
            // False is returned both when the modality is missing and when it has no questioner to
            // clear.
            return false;
        }

        public async Task<Result<IQueryable<ModalityEntity>>> CreateFilteredQuery(
            ModalityCreateFilteredQueryArgs args)
        {
            try
            {
                // When args.modalityRoom is null or its RoomId is Guid.Empty, the property pattern
                // falls to the default arm and the full unfiltered set is returned. Otherwise only
                // modalities whose Room has that RoomId remain. Inactive modalities are not
                // excluded here, unlike in GetQueryableAsync.
                var query = args.modalityRoom switch
                {
                    { RoomId: var roomId } when roomId != Guid.Empty =>
                        await ModalityRepository.GetQueryableAsync()
                            .ContinueWith(t => t.Result.Where(x => x.Room != null && x.Room.RoomId == roomId)),
                    _ =>
                        await ModalityRepository.GetQueryableAsync()
                };
                return Result.Ok(query);
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result<IQueryable<ModalityEntity>>> GetQueryableAsync()
        {
            // Only active modalities are exposed; the query is not executed until the caller
            // enumerates it.
            var modalities = (await ModalityRepository.GetQueryableAsync()).Where(x => x.IsActive == true);
            return Result.Ok(modalities);
        }
        public async Task<Result<ModalityEntity>> CreateAsync(ModalityEntity entity)
        {
            // Checks run in the order code, name, common name, and the first clash ends the call
            // before anything is inserted. Each failure uses the same localized key, with the
            // clashing field in its arguments.
            if (await IsModalityCodeExists(entity.Code))
            {
                return Result.Fail(localizer["ErrorCode:Masterdata:410", "Modality", $"code '{entity.Code}'"]);
            }

            if (await IsModalityNameExists(entity.Name))
            {
                return Result.Fail(localizer["ErrorCode:Masterdata:410", "Modality", $"name '{entity.Name}'"]);
            }

            // A null common name skips the uniqueness check, so any number of modalities may have
            // no common name.
            if (entity.CommonName != null && await IsModalityCommonNameExists(entity.CommonName))
            {
                return Result.Fail(localizer["ErrorCode:Masterdata:410", "Modality", $"common name'{entity.CommonName}'"]);
            }

            // The created event is published only after the insert succeeds.
            await ModalityRepository.InsertAsync(entity);
            await PublishModalityCreatedLocalEventAsync(entity.Id);
            return Result.Ok(entity);
        }

        public async Task<Result<ModalityEntity>> UpdateAsync(ModalityEntity entity, UpdateModalityArgs args)
        {
            // Each incoming value is compared with the current one first, so resending the
            // modality's own code, name or common name does not clash with itself.
            if (await NotValidModalityCodeForUpdate(entity.Code, args.Code))
            {
                return Result.Fail(localizer["ErrorCode:Masterdata:410", "Modality", $"code '{args.Code}'"]);
            }

            if (await NotValidModalityNameForUpdate(entity.Name, args.Name))
            {
                return Result.Fail(localizer["ErrorCode:Masterdata:410", "Modality", $"name '{args.Name}'"]);
            }

            if (await NotValidModalityCommonNameForUpdate(entity.CommonName, args.CommonName))
            {
                return Result.Fail(localizer["ErrorCode:Masterdata:410", "Modality", $"common name '{args.CommonName}'"]);
            }

            // A null value in args keeps the current value for these scalar fields; for example,
            // args.Name null leaves Name unchanged, while args.Name "MRI 2" replaces it.
            entity.Code = args.Code ?? entity.Code;
            entity.Name = args.Name ?? entity.Name;
            entity.CommonName = args.CommonName ?? entity.CommonName;
            entity.Location = args.Location ?? entity.Location;
            entity.IsActive = args.IsActive ?? entity.IsActive;
            entity.RoomNumber = args.RoomNumber ?? entity.RoomNumber;
            entity.PatientMaxWeight = args.PatientMaxWeight ?? entity.PatientMaxWeight;
            entity.PatientMaxWaistSize = args.PatientMaxWaistSize ?? entity.PatientMaxWaistSize;
            entity.AEtitle = args.AEtitle ?? entity.AEtitle;
            entity.PORT = args.PORT ?? entity.PORT;
            entity.IP = args.IP ?? entity.IP;
            entity.ExculdeForReporting = args.ExculdeForReporting ?? entity.ExculdeForReporting;
            entity.AllowDicomStore = args.AllowDicomStore ?? entity.AllowDicomStore;
            entity.AllowWorklist = args.AllowWorklist ?? entity.AllowWorklist;
            entity.NotesAndRestrictions = args.NotesAndRestrictions ?? entity.NotesAndRestrictions;
            entity.IsScheduleActive = args.IsScheduleActive ?? entity.IsScheduleActive;
            entity.AllowMixedScheduleReservation = args.AllowMixedScheduleReservation ??
                                                   entity.AllowMixedScheduleReservation;
            // Room is replaced on every update and becomes null when args carry no room, whereas
            // Branch and Group keep their current value when args omit them.
            entity.Room = args.Room == null ? null : ModalityRoomValueObject.Create(args.Room);
            entity.Branch = args.Branch == null ? entity.Branch : ModalityBranchValueObject.Create(args.Branch);
            entity.Group = args.Group == null
                ? entity.Group
                : ModalityGroupValueObject.Create(args.Group.Id, args.Group.Name);
            // The questioner is rebuilt from the args, so an update without one removes any stored
            // file reference.
            entity.modalityQuestionerValueObject = args.modalityQuestionerValueObject != null
                ? ModalityQuestionerValueObject.Create(args.modalityQuestionerValueObject.FileId, args.modalityQuestionerValueObject.FileName, args.modalityQuestionerValueObject.FilePath)
                : null;
            // The updated event uses the id of the entity returned by the repository.
            var updatedEntity = await ModalityRepository.UpdateAsync(entity);
            await PublishModalityUpdatedLocalEventAsync(updatedEntity.Id);
            return Result.Ok(updatedEntity);
        }

        public async Task<Result> DeleteAsync(Guid id)
        {
            // Existence is checked first, so a missing id yields a localized failure naming that
            // id instead of reaching the repository delete.
            if (!await ModalityRepository.AnyAsync(a => a.Id == id))
            {
                return Result.Fail(localizer["ErrorCode:Masterdata:411", "Modality", id]);
            }

            await ModalityRepository.DeleteAsync(id);
            await PublishModalityDeletedLocalEventAsync(id);
            return Result.Ok();
        }

        public async Task<Result> UpdateBranchValueObjectAsync(ModalityValueObjectArgs branch)
        {
            try
            {
                // The repository applies the branch change across modalities itself. Any exception
                // becomes a failed result with its message, and no event is published on this
                // path.
                await ModalityRepository.UpdateBranchValueObjectAsync(branch);
                return Result.Ok();
            }
            catch (Exception exp)
            {
                return Result.Fail(exp.Message);
            }
        }

        public async Task<Result> UpdateRoomValueObjectAsync(ModalityValueObjectArgs room)
        {
            try
            {
                // Same handling as the branch update: repository-side change, exception message as
                // failure, no event.
                await ModalityRepository.UpdateRoomValueObjectAsync(room);
                return Result.Ok();
            }
            catch (Exception exp)
            {
                return Result.Fail(exp.Message);
            }
        }

        public async Task<Result<ModalityEntity>> GetModalityByNameAsync(string name)
        {
            // The name is compared inside the database query and the first match is returned; no
            // IsActive filter applies, so inactive modalities are found too.
            var modality = await (await ModalityRepository.GetQueryableAsync()).Where(x => string.Equals(x.Name, name))
                .FirstOrDefaultAsync();
            if (modality == null)
            {
                return Result.Fail(localizer["ErrorCode:Masterdata:411", "Modality", name]);
            }

            return Result.Ok(modality);
        }
        private async Task<bool> IsModalityCodeExists(string code)
        {
            return await ModalityRepository.AnyAsync(x => x.Code == code);
        }

        private async Task<bool> NotValidModalityCodeForUpdate(string entityCode, string code)
        {
            // True only when a new code is given, differs from the current one and already exists
            // on some modality. For example, current "CT1" with new "CT2" used elsewhere gives
            // true, while new "CT1" gives false without querying, thanks to short-circuit
            // evaluation.
            return code != null && entityCode != code && await IsModalityCodeExists(code);
        }

        private async Task<bool> IsModalityNameExists(string name)
        {
            return await ModalityRepository.AnyAsync(x => x.Name == name);
        }

        private async Task<bool> IsModalityCommonNameExists(string commonName)
        {
            return await ModalityRepository.AnyAsync(x => x.CommonName == commonName);
        }

        private async Task<bool> NotValidModalityNameForUpdate(string entityName, string name)
        {
            // Same rule as for codes, applied to names.
            return name != null && entityName != name && await IsModalityNameExists(name);
        }

        private async Task<bool> NotValidModalityCommonNameForUpdate(string entityCommonName, string commonName)
        {
            // Same rule again for common names; a null incoming common name never fails
            // validation.
            return commonName != null && entityCommonName != commonName && await IsModalityCommonNameExists(commonName);
        }

        private async Task PublishModalityCreatedLocalEventAsync(Guid id)
        {
            // The three publish methods share this shape: tenant from the service's current
            // tenant, the affected modality id, and the user converted by ToCustomCurrentUser, so
            // handlers know who made the change.
            var modalityCreatedEventEto = new ModalityCreatedLocalEto()
            {
                TenantId = CurrentTenant.Id,
                ModalityId = id,
                CurrentUser = currentUser.ToCustomCurrentUser()
            };

            // With onUnitOfWorkComplete set to true, the event is held until the active unit of
            // work completes, so handlers do not see changes that never complete.
            await localEventBus.PublishAsync(modalityCreatedEventEto, onUnitOfWorkComplete: true);
            Logger.LogInformation("Modality Created Local Event In Masterdata Module Published");
        }

        private async Task PublishModalityUpdatedLocalEventAsync(Guid id)
        {
            var modalityUpdatedEventEto = new ModalityUpdatedLocalEto()
            {
                TenantId = CurrentTenant.Id,
                ModalityId = id,
                CurrentUser = currentUser.ToCustomCurrentUser()
            };

            await localEventBus.PublishAsync(modalityUpdatedEventEto, onUnitOfWorkComplete: true);
            Logger.LogInformation("Modality Updated Local Event In Masterdata Module Published");
        }

        private async Task PublishModalityDeletedLocalEventAsync(Guid id)
        {
            var modalityDeletedEventEto = new ModalityDeletedLocalEto()
            {
                TenantId = CurrentTenant.Id,
                ModalityId = id,
                CurrentUser = currentUser.ToCustomCurrentUser()
            };

            await localEventBus.PublishAsync(modalityDeletedEventEto, onUnitOfWorkComplete: true);
            Logger.LogInformation("Modality Deleted Local Event In Masterdata Module Published");
        }
    }
}
