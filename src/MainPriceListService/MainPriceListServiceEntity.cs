/*
 * Aggregate root that prices one service within a main price list for a tenant. It holds a service
 * price, a reference price and a deposit, alongside value-object snapshots of the list and the
 * service. Create and the three update methods round every amount to five decimal places, so
 * values stored through them never carry more precision than that.
 */
using System;
using Melteria.Masterdata.Args.MainPriceListService;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Values;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Data;

namespace Melteria.Masterdata.MainPriceListService
{
    public class MainPriceListServiceEntity :
        FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties
    {
        public Guid? TenantId { get; internal set; }

        public decimal ServicePrice { get; internal set; }

        public decimal ServiceReferencePrice { get; internal set; }
        
        public decimal Deposit {get; private set;}

        public MainPriceListValueObject MainPriceList { get; internal set; }
        
        public MainPriceListServiceValueObject Service { get; internal set; }

        private MainPriceListServiceEntity() { }

        private MainPriceListServiceEntity(Guid id) : base(id) { }

        /// <summary>
        /// Both constructors are private, so Create is the public way to build an entity.
        /// Math.Round uses banker's rounding by default: 1.234565 becomes 1.23456, while 1.234575
        /// becomes 1.23458.
        /// </summary>
        public static MainPriceListServiceEntity Create(CreateMainPriceListServiceArgs args)
        {
            return new MainPriceListServiceEntity(args.Id)
            {
                ServicePrice = Math.Round(args.ServicePrice,5),
                ServiceReferencePrice = Math.Round(args.ServiceReferencePrice,5),
                MainPriceList = MainPriceListValueObject.Create(args.MainPriceList),
                Service = MainPriceListServiceValueObject.Create(args.Service),
                Deposit = Math.Round(args.Deposit, 5)
            };
        }

        public void UpdatePrice(decimal newPrice)
        {
            ServicePrice = Math.Round(newPrice,5);
        }

        /// <summary>
        /// Deposit has a private setter and this method is internal, so only code in this assembly
        /// can change the deposit after creation, unlike the two public price methods.
        /// </summary>
        internal void SetDeposit(decimal value)
        {
            Deposit = Math.Round(value, 5);
        }

        public void SetReferencePrice(decimal value)
        {
            ServiceReferencePrice = Math.Round(value, 5);
        }
    }
}
