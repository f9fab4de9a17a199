/*
 * Ties a modality to its group by id and name as a value object, created only through Create.
 * Equality compares the id and then the name, so the same id with a different name counts as a
 * different value.
 */
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Modality
{
    public class ModalityGroupValueObject:ValueObject
    {
        public Guid ModalityGroupId { get; internal set; }
        public string ModalityGroupName { get; internal set; } = default!;

        private ModalityGroupValueObject()
        {

        }
        public static ModalityGroupValueObject Create(Guid id ,string name)
        {
            return new ModalityGroupValueObject
            {
                ModalityGroupId = id,
                ModalityGroupName = name
            };
        }
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return ModalityGroupId;
            yield return ModalityGroupName;
        }
    }
}
