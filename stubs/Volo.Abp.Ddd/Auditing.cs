// Stands in for the unserved ABP packages Volo.Abp.Auditing and Volo.Abp.Ddd.Domain (audited base classes).
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Auditing
{
    public interface IHasCreationTime { DateTime CreationTime { get; } }
    public interface IMayHaveCreator { Guid? CreatorId { get; } }
    public interface IHasModificationTime { DateTime? LastModificationTime { get; } }
    public interface IModificationAuditedObject : IHasModificationTime { Guid? LastModifierId { get; } }
    public interface IHasDeletionTime : ISoftDelete { DateTime? DeletionTime { get; } }
    public interface IDeletionAuditedObject : IHasDeletionTime { Guid? DeleterId { get; } }
    public interface IFullAuditedObject : IHasCreationTime, IMayHaveCreator, IModificationAuditedObject, IDeletionAuditedObject { }
}

namespace Volo.Abp.Domain.Entities.Auditing
{
    using Volo.Abp.Auditing;

    public abstract class FullAuditedAggregateRoot<TKey> : AggregateRoot<TKey>, IFullAuditedObject
    {
        /// <summary>
        /// CreationTime and CreatorId have public setters in this stub, while ABP gives them
        /// protected setters, so outside code can assign them here but not against ABP.
        /// </summary>
        public virtual DateTime CreationTime { get; set; }
        public virtual Guid? CreatorId { get; set; }
        public virtual DateTime? LastModificationTime { get; set; }
        public virtual Guid? LastModifierId { get; set; }
        public virtual bool IsDeleted { get; set; }
        public virtual Guid? DeleterId { get; set; }
        public virtual DateTime? DeletionTime { get; set; }

        protected FullAuditedAggregateRoot() { }
        protected FullAuditedAggregateRoot(TKey id) : base(id) { }
    }

    public abstract class FullAuditedEntity<TKey> : Entity<TKey>, IFullAuditedObject
    {
        public virtual DateTime CreationTime { get; set; }
        public virtual Guid? CreatorId { get; set; }
        public virtual DateTime? LastModificationTime { get; set; }
        public virtual Guid? LastModifierId { get; set; }
        public virtual bool IsDeleted { get; set; }
        public virtual Guid? DeleterId { get; set; }
        public virtual DateTime? DeletionTime { get; set; }

        protected FullAuditedEntity() { }
        protected FullAuditedEntity(TKey id) : base(id) { }
    }
}
