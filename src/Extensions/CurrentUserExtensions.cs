using System;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Extensions;

/// <summary>
/// The user who made a change, as the module's events carry it.
/// </summary>
public class CustomCurrentUser
{
    public Guid? Id { get; set; }
    public string? UserName { get; set; }
}

public static class CurrentUserExtensions
{
    public static CustomCurrentUser ToCustomCurrentUser(this ICurrentUser currentUser)
    {
        return new CustomCurrentUser
        {
            Id = currentUser.Id,
            UserName = currentUser.UserName
        };
    }
}
