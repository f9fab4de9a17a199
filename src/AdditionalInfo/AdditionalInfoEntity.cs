/*
 * Holds one piece of additional information attached to another record, which is identified by the
 * EntityType string and the EntityTypeId Guid. Alongside the value, it stores the defining type's
 * id, name, validation pattern and obligatoriness as an embedded value object. Callers build
 * instances only through the static Create, which hands CreateAdditionalInfoArgs to the private
 * constructor. Setters are internal, so only code in the same assembly can change the stored
 * state.
 */
using Melteria.Masterdata.Args.AdditionalInfo;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.AdditionalInfo
{
    public class AdditionalInfoEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        ///<inheritdoc/>
        public Guid? TenantId { get; internal set; }

        ///<summary>
        ///additionalInfoValue property.
        ///</summary>
        public string AdditionalInfoValue { get; internal set; }

        public string EntityType { get; internal set; }

        ///<summary>
        ///entityTypeId property.
        ///</summary>
        public Guid EntityTypeId { get; internal set; }

        public AdditionalInfoTypeValueObject AdditionalInfoType { get; internal set; }

        private AdditionalInfoEntity()
        {
        }

        /// <summary>
        /// The id comes from args and is passed to the base class, so the caller chooses the key
        /// instead of the database generating it.
        /// </summary>
        private AdditionalInfoEntity(CreateAdditionalInfoArgs args)
            : base(args.Id)
        {
            AdditionalInfoValue = args.AdditionalInfoValue;
            EntityTypeId = args.EntityTypeId;

            EntityType = args.EntityType;
            EntityTypeId = args.EntityTypeId;
            // The type details from args are bundled by AdditionalInfoTypeValueObject.Create and
            // stored on this entity itself, not as a link to an AdditionalInfoTypeEntity.
            AdditionalInfoType = AdditionalInfoTypeValueObject.Create(
                args.AdditionalInfoTypeId,
                args.AdditionalInfoTypeName,
                args.ValidationRegex,
                args.Obligatoriness);
        }

        public static AdditionalInfoEntity Create(CreateAdditionalInfoArgs args)
        {
            return new AdditionalInfoEntity(args);
        }
    }
}
