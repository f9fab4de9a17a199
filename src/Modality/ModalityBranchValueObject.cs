/*
 * Holds a branch reference as an immutable-style value: Create copies id, code and name from the
 * shared ValueObjectArgs. Equality compares all three, so two instances match only when id, code
 * and name all agree.
 */
using Melteria.Masterdata.Args.Shared;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Modality
{
    public sealed class ModalityBranchValueObject : ValueObject
    {
        public Guid BranchId { get; internal set; }
        public string BranchCode { get; internal set; } = default!;
        public string BranchName { get; internal set; } = default!;

        /// <summary>
        /// The private constructor means instances are built only through Create; the
        /// null-forgiving defaults are overwritten there.
        /// </summary>
        private ModalityBranchValueObject() { }
        public static ModalityBranchValueObject Create(ValueObjectArgs args)
            => new ModalityBranchValueObject
            {
                BranchId = args.Id,
                BranchCode = args.Code,
                BranchName = args.Name
            };

        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return BranchId;
            yield return BranchCode;
            yield return BranchName;
        }
    }
}
