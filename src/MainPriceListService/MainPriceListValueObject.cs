/*
 * Small snapshot of a main price list (id, code, name and active flag) copied from the args by
 * Create. Equality uses all four values, in a fixed order.
 */
using Melteria.Masterdata.Args.MainPriceListService;
using Melteria.Masterdata.Shared;
using System.Collections.Generic;

namespace Melteria.Masterdata.MainPriceListService;

public class MainPriceListValueObject : SharedMainPriceListValueObject
{
    public static MainPriceListValueObject Create(CreateMainPriceListValueObjectArgs args)
    {
        return new MainPriceListValueObject
        {
            Id = args.Id,
            Code = args.Code,
            Name = args.Name,
            ActiveStatus = args.ActiveStatus
        };
    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Id;
        yield return Name;
        yield return Code;
        yield return ActiveStatus;
    }
}
