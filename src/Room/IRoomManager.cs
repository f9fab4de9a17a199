using FluentResults;
using Melteria.Masterdata.Args.Room;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Room;

/// <summary>
/// Domain service contract for rooms, their branch copies and their working times. Each working
/// time tuple holds a byte and two TimeSpan values, given here in the order byte, first TimeSpan,
/// second TimeSpan. RemoveWorkingTimesAsync returns a plain Task, so it reports no failure result.
/// </summary>
public interface IRoomManager :IDomainService
{
    /// <summary>
    /// Get a room
    /// </summary>
    /// <returns></returns>
    Task<Result<RoomEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable room object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<RoomEntity>>> CreateFilteredQuery(RoomCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of rooms object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<RoomEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new room
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<RoomEntity>> CreateAsync(RoomEntity entity);
    /// <summary>
    /// Update room
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<RoomEntity>> UpdateAsync(RoomEntity entity, UpdateRoomArgs args);
    /// <summary>
    /// Update room branch
    /// </summary>
    /// <param name="branchId"></param>
    /// <param name="branchCode"></param>
    /// <param name="branchName"></param>
    /// <returns></returns>
    Task<Result> UpdateRoomBranchAsync(Guid branchId, string branchCode, string branchName);
    /// <summary>
    /// Delete room branch by branch id
    /// </summary>
    /// <param name="branchId"></param>
    /// <returns></returns>
    Task<Result> DeleteRoomBranchAsync(Guid branchId);
    /// <summary>
    /// Add a working time
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<RoomEntity>> AddWorkingTimesAsync(RoomEntity entity, List<(byte, TimeSpan, TimeSpan)> args);
    /// <summary>
    /// Delete a working time
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task RemoveWorkingTimesAsync(RoomEntity entity);

    /// <summary>
    /// Delete room by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);


}
