/*
 * Defines a kind of additional information for a tenant: a name, an optional validation regex, and
 * five obligatoriness settings for users, patients, branches, registrations and providers.
 * AdditionalInfoTypeManager filters on these settings, treating a value other than 0 as "this type
 * applies to that kind of record". New instances come from Create, which passes args to a private
 * constructor that copies every field. Later changes go through the internal setters, which the
 * manager uses for partial updates.
 */
using Melteria.Masterdata.Args.AdditionalInfoType;
using Melteria.Masterdata.Enums;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.AdditionalInfoType
{
    public class AdditionalInfoTypeEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        ///<inheritdoc/>
        public Guid? TenantId { get; internal set; }

        ///<summary>
        ///name property.
        ///</summary>
        public string Name { get; internal set; }

        ///<summary>
        ///validationRegex property.
        ///</summary>
        public string? ValidationRegex { get; internal set; }

        ///<summary>
        ///userObligatoriness property.
        ///</summary>
        public ObligatorinessEnum UserObligatoriness { get; internal set; }

        ///<summary>
        ///patientObligatoriness property.
        ///</summary>
        public ObligatorinessEnum PatientObligatoriness { get; internal set; }

        ///<summary>
        ///branchObligatoriness property.
        ///</summary>
        public ObligatorinessEnum BranchObligatoriness { get; internal set; }

        ///<summary>
        ///registerationObligatoriness property.
        ///</summary>
        public ObligatorinessEnum RegisterationObligatoriness { get; internal set; }

        ///<summary>
        ///providerObligatoriness property.
        ///</summary>
        public ObligatorinessEnum ProviderObligatoriness { get; internal set; }

        /// <summary>
        /// Parameterless constructor that lets code inside the class create an instance without
        /// args; callers outside the class must use Create.
        /// </summary>
        private AdditionalInfoTypeEntity()
        {
        }

        /// <summary>
        /// Every field is copied straight from args with no checks, so duplicate names are caught
        /// only where AdditionalInfoTypeManager checks them.
        /// </summary>
        private AdditionalInfoTypeEntity(CreateAdditionalInfoTypeArgs args)
            : base(args.Id)
        {
            Name = args.Name;
            ValidationRegex = args.ValidationRegex;
            UserObligatoriness = args.UserObligatoriness;
            PatientObligatoriness = args.PatientObligatoriness;
            BranchObligatoriness = args.BranchObligatoriness;
            RegisterationObligatoriness = args.RegisterationObligatoriness;
            ProviderObligatoriness = args.ProviderObligatoriness;
        }

        public static AdditionalInfoTypeEntity Create(CreateAdditionalInfoTypeArgs args)
        {
            return new AdditionalInfoTypeEntity(args);
        }
    }
}
