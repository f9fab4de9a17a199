/*
 * Keeps a tenant-scoped local copy of a user's profile, roles and entity version, together with a
 * history of LocalUserLog entries. The history is held in a private list and exposed read-only, so
 * outside code adds entries only through AddLog.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.BodyPart
{
    public class LocalUserEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasEntityVersion
    {

        public string UserName { get; set; } = default!;
        public string Name { get; set; } = default!;
        public string Surname { get; set; } = default!;
        public string Email { get; set; } = default!;
        public string? PhoneNumber { get; set; }
        public bool? IsActive { get; set; }
        public string? ExtensionNumber { get; set; }
        public Guid? TenantId { get; set; }
        /// <summary>
        /// Required by IHasEntityVersion; nothing in this class changes it.
        /// </summary>
        public int EntityVersion { get; set; }
        public string[] Roles { get; set; } = default!;

        /// <summary>
        /// Entries keep the order in which they were added, and AddLog does not reject duplicates.
        /// </summary>
        private readonly List<LocalUserLog> logs = new();
        public IReadOnlyCollection<LocalUserLog> Logs => logs;

        /// <summary>
        /// The id is supplied by the caller, not generated here.
        /// </summary>
        public LocalUserEntity(Guid id) : base(id)
        {
        }

        public LocalUserEntity()
        {

        }

        public void AddLog(LocalUserLog log)
        {
            logs.Add(log);
        }
    }
}
