/*
 * Records one email address for a branch, keyed by the branch's id and code, as a value object
 * built only through Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Branch
{
    public class BranchEmailValueObject : ValueObject
    {
        public Guid BranchId { get; internal set; }
        public string BranchCode { get; internal set; }
        public string Email { get; internal set; }

        private BranchEmailValueObject() : base()
        {


        }

        public static BranchEmailValueObject Create(Guid branchId, string branchCode, string email)
        {
            return new()
            {
                BranchId = branchId,
                BranchCode = branchCode,
                Email = email,
            };
        }

        /// <summary>
        /// Equality covers branch id, code and the email itself, and the email string is compared
        /// as stored, with no case folding.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return BranchId;
            yield return BranchCode;
            yield return Email;
        }
    }
}
