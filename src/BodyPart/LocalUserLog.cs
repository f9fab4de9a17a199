/*
 * Records one action taken on a local user: whose record it was, who acted, the action type and
 * description, the time, and a snapshot of the user's profile fields at that moment. Instances are
 * built through the static Create. As a ValueObject, two logs are equal when every value listed by
 * GetAtomicValues matches, in that order.
 */
using Melteria.Masterdata.Enums;
using System;
using System.Collections.Generic;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.BodyPart
{
    public class LocalUserLog : ValueObject, IHasCreationTime, IMayHaveCreator
    {
        public Guid UserId { get; set; } = default!;
        public Guid? CreatorId { get; set; }
        public string? CreatorUserName { get; set; } = default!;
        public string UserName { get; set; } = default!;
        public LocalUserActionType Action { get; set; } = default!;
        public string ActionDescription { get; set; } = string.Empty!;
        public DateTime CreationTime { get; set; } = default!;
        public string Name { get; set; } = default!;
        public string Surname { get; set; } = default!;
        public string Email { get; set; } = default!;
        public string? PhoneNumber { get; set; }
        public bool? IsActive { get; set; }

        /// <summary>
        /// Private, so code outside the class must use Create; the public setters still allow
        /// changes after creation.
        /// </summary>
        private LocalUserLog()
        {
        }

        /// <summary>
        /// Copies each argument to the property of the same meaning; creationDate becomes
        /// CreationTime, which satisfies IHasCreationTime.
        /// </summary>
        public static LocalUserLog Create(
            Guid userId,
            string userName,
            string name,
            string surname,
            string email,
            string? phoneNumber,
            bool? isActive,
            Guid? creatorId,
            string? creatorUserName,
            LocalUserActionType action,
            string actionDescription,
            DateTime creationDate)
        {
            return new LocalUserLog()
            {
                UserId = userId,
                CreatorId = creatorId,
                CreatorUserName = creatorUserName,
                UserName = userName,
                Name = name,
                Surname = surname,
                Email = email,
                PhoneNumber = phoneNumber,
                IsActive = isActive,
                Action = action,
                ActionDescription = actionDescription,
                CreationTime = creationDate
            };
        }

        /// <summary>
        /// Eleven of the twelve properties take part in equality; CreatorUserName is left out, so
        /// two logs that differ only in creator user name compare equal.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return UserId;
            yield return Action;
            yield return CreatorId;
            yield return UserName;
            yield return Name;
            yield return Surname;
            yield return Email;
            yield return PhoneNumber;
            yield return IsActive;
            yield return CreationTime;
            yield return ActionDescription;
        }
    }
}
