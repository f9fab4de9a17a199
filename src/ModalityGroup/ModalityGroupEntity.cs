/*
 * Stores a tenant-scoped modality group with only a name beyond the audited base fields. Create
 * and the id-and-name constructor set both values, while the public id-only constructor leaves
 * Name null.
 */
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.ModalityGroup
{
    public class ModalityGroupEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public string? Name { get; set; } = default!;

        public Guid? TenantId { get; set; }


        /// <summary>
        /// Parameterless constructor leaves Id at its default and Name null.
        /// </summary>
        private ModalityGroupEntity() { }

        private ModalityGroupEntity(Guid id, string name)
            :base (id)
        {
            this.Id = id;
            this.Name = name;
        }

        public static ModalityGroupEntity Create(Guid id, string name)
        {
            return new ModalityGroupEntity( id,  name);
        }

        /// <summary>
        /// Sets only the Id; Name keeps its null default.
        /// </summary>
        public ModalityGroupEntity(Guid id) : base(id)
        {
        }
    }
}
