/*
 * Holds a service entry as a value compared by its four fields, which code outside the assembly
 * can only set through Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Service
{
    public class ServiceValueObject : ValueObject
    {
        public Guid ServiceId { get; internal set; }
        public Guid Id { get; internal set; }
        public string Code { get; internal set; }
        public string Name { get; internal set; }

        /// <summary>
        /// Private so that Create is the only way to build one.
        /// </summary>
        private ServiceValueObject() { }

        public static ServiceValueObject Create(Guid seviceId, Guid id, string code, string name)
        {
            return new ServiceValueObject
            {
                ServiceId = seviceId,
                Id = id,
                Code = code,
                Name = name
            };
        }

        /// <summary>
        /// Equality uses all four values, so entries sharing an Id but differing in ServiceId are
        /// not equal.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return ServiceId;
            yield return Id;
            yield return Code;
            yield return Name;
        }
    }
}
