/*
 * Declares the domain-service contract for file records that FileManager implements. Each
 * operation returns a FluentResults value. Update takes an entity that is already loaded plus the
 * changes to merge into it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Melteria.Masterdata.Args.Files;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Files;

public interface IFileManager : IDomainService
{
    Task<Result<FileEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<FileEntity>>> CreateFilteredQuery(FileCreateFilteredQueryArgs args);
    Task<Result<IQueryable<FileEntity>>> GetQueryableAsync();
    Task<Result<FileEntity>> CreateAsync(
        FileEntity entity
    );
    Task<Result<FileEntity>> UpdateAsync(
        FileEntity entity,
        UpdateFileArgs args
    );
    Task<Result> DeleteAsync(Guid id);
}
