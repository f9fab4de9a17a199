/*
 * Payloads for a room's creation, update and deletion. Each carries only the nullable tenant id,
 * the room's id and the acting user.
 */
using System;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.LocalEventArgs;

public class RoomCreatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid RoomId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class RoomUpdatedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid RoomId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}

public class RoomDeletedLocalEto
{
    public Guid? TenantId { get; set; }
    public Guid RoomId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
