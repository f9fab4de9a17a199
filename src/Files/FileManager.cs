/*
 * Wraps the file repository in domain operations that return FluentResults values: lookup by id,
 * raw or filtered queries, insert, partial update and delete. The query methods hand back
 * unexecuted IQueryable objects, so callers can add sorting or paging before running them. Update
 * merges non-null argument fields into an entity the caller has already loaded. Delete checks
 * existence first, so a missing id yields a failed result.
 */
using FluentResults;
using Melteria.Masterdata.Args.Files;
using Microsoft.Extensions.Localization;
using Volo.Abp.Domain.Services;
using Melteria.Masterdata.Localization;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.Files;

public class FileManager
: DomainService, IFileManager
{
    private readonly IRepository<FileEntity, Guid> Repository;
    private IStringLocalizer<MasterdataResource> Localizer;
    public FileManager(
        IRepository<FileEntity, Guid> repository,
        IStringLocalizer<MasterdataResource> localizer
    )
    {
        Repository = repository;
        Localizer = localizer;
    }
    /// <summary>
    /// Only ever returns Ok; a missing id is not turned into a failed result here, so any not-found
    /// behaviour comes from the repository call.
    /// </summary>
    public async Task<Result<FileEntity>> GetAsync(Guid id)
    {
        return Result.Ok(
            await Repository.GetAsync(id)
        );
    }
    public async Task<Result<IQueryable<FileEntity>>> CreateFilteredQuery(FileCreateFilteredQueryArgs args)
    {
        // Each WhereIf adds its filter only when that argument is set: date bounds when they have
        // a value, and text filters when not blank. Both date bounds are inclusive. Text filters
        // are case-insensitive substring matches after trimming both sides, e.g. a FilePath filter
        // of " Docs " matches "/docs/a.pdf".
        IQueryable<FileEntity> filteredQuery = (await Repository.GetQueryableAsync())
        .WhereIf(
            args.DatetimeFrom.HasValue,
            x => x.CreationTime >= args.DatetimeFrom
        )
        .WhereIf(
            args.DatetimeTo.HasValue,
            x => x.CreationTime <= args.DatetimeTo
        )
        .WhereIf(
            !String.IsNullOrWhiteSpace(args.FilePath),
            x => x.FilePath.Trim().ToLower().Contains(args.FilePath.Trim().ToLower())
        )
        .WhereIf(
            !String.IsNullOrWhiteSpace(args.OriginalName),
            x => x.OriginalName.Trim().ToLower().Contains(args.OriginalName.Trim().ToLower())
        )
        .WhereIf(
            !String.IsNullOrWhiteSpace(args.ContentType),
            x => x.ContentType.Trim().ToLower().Contains(args.ContentType.Trim().ToLower())
        )
        .WhereIf(
            !String.IsNullOrWhiteSpace(args.Code),
            x => x.Code.Trim().ToLower().Contains(args.Code.Trim().ToLower())
        )
        .WhereIf(
            !String.IsNullOrWhiteSpace(args.Description),
            x => x.Description.Trim().ToLower().Contains(args.Description.Trim().ToLower())
        );
        // Nothing is executed yet; the query runs when the caller enumerates it.
        return Result.Ok(filteredQuery);
    }

    public async Task<Result<IQueryable<FileEntity>>> GetQueryableAsync()
    {
        return Result.Ok(
            await Repository.GetQueryableAsync()
        );
    }
    /// <summary>
    /// Inserts the entity as given, with no validation or duplicate check here.
    /// </summary>
    public async Task<Result<FileEntity>> CreateAsync(
        FileEntity entity
    )
    {
        await Repository.InsertAsync(entity);
        return Result.Ok(entity);
    }
    public async Task<Result<FileEntity>> UpdateAsync(
        FileEntity entity,
        UpdateFileArgs input
    )
    {

        // A null input keeps the current value, so these fields cannot be cleared to null through
        // this method, while an empty string does replace them.
        entity.FilePath = input.FilePath ?? entity.FilePath;
        entity.OriginalName = input.OriginalName ?? entity.OriginalName;
        entity.ContentType = input.ContentType ?? entity.ContentType;
        entity.Description = input.Description ?? entity.Description;
        entity.Code = input.Code ?? entity.Code;
        var updatedEntity = await Repository.UpdateAsync(entity);
        return Result.Ok(updatedEntity);
    }
    public async Task<Result> DeleteAsync(Guid id)
    {
        if (!await Repository.AnyAsync(a => a.Id == id))
        {
            // Returns a failure with a localized message built from this resource key, with "File"
            // and the id as arguments.
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "File", id]);
        }
        await Repository.DeleteAsync(id);
        return Result.Ok();
    }
}
