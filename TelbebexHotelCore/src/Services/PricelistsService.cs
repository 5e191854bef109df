using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.DataTransferObjects;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;

namespace Telbebex.Hotel.Core.Services
{
    /// <summary>
    /// Pricelists domain service. A night is priced by the pricelist period that holds it: of the
    /// period's prices of the room type's services and items, the room price counts once, the
    /// accommodation price once for each adult and the bed price once for each child.
    /// </summary>
    public class PricelistsService : IPricelistsService
    {
        private readonly IDataContext context;

        public PricelistsService(IDataContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// <see cref="IPricelistsService.GetTotalPrice(DateTime, DateTime, int, int, int, List{int})"/>
        /// </summary>
        /// <param name="pricelistId">The MainObjectId of the pricelist.</param>
        /// <param name="roomTypeId">The id of the room type schema.</param>
        public Task<decimal> GetTotalPrice(DateTime fromDate, DateTime toDate, int pricelistId, int roomTypeId, int adults, List<int> children)
        {
            int? id = this.context.Set<Pricelist>().Where(p => p.MainObjectId == pricelistId && !p.IsDeleted).Select(p => (int?)p.PricelistId).FirstOrDefault();
            return Task.FromResult(GetNightPrices(this.context, id, roomTypeId, fromDate, toDate, adults, children?.Count ?? 0).Values.Sum());
        }

        /// <summary>
        /// <see cref="IPricelistsService.GetTotalPrice(IPricelistDTO)"/>
        /// </summary>
        public Task<decimal> GetTotalPrice(IPricelistDTO pricelistDTO)
        {
            return this.GetTotalPrice(pricelistDTO.FromDate, pricelistDTO.ToDate, pricelistDTO.PricelistId, pricelistDTO.RoomId, pricelistDTO.Adults, pricelistDTO.Children);
        }

        /// <summary>
        /// Gets the price of each night of the stay by the pricelist; a night no period holds, or a
        /// stay without a pricelist, costs 0.
        /// </summary>
        /// <param name="pricelistId">The PricelistId of the pricelist, or null.</param>
        internal static IDictionary<DateTime, decimal> GetNightPrices(IDataContext context, int? pricelistId, int? roomTypeId, DateTime fromDate, DateTime toDate, int adults, int children)
        {
            var periods = context.Set<PricelistPeriod>().Where(p => p.PricelistId == pricelistId).ToList();
            var periodIds = periods.Select(p => p.PricelistPeriodId).ToList();
            var prices = (from d in context.Set<PricelistDetail>()
                          join s in context.Set<ServiceAndItem>() on d.ServiceAndItemId equals (int?)s.ServiceAndItemId
                          where periodIds.Contains(d.PricelistPeriodId) && s.RoomTypeSchemaId == roomTypeId
                          select new { d.PricelistPeriodId, s.Identifier, d.Value }).ToList();

            var result = new SortedDictionary<DateTime, decimal>();
            for (DateTime night = fromDate.Date; night < toDate.Date; night = night.AddDays(1))
            {
                var period = periods.FirstOrDefault(p => p.FromDate.Date <= night && night <= p.ToDate.Date);
                result[night] = prices.Where(p => p.PricelistPeriodId == period?.PricelistPeriodId).Sum(p =>
                    p.Identifier == ServiceAndItemsType.ReserveItem ? p.Value
                    : p.Identifier == ServiceAndItemsType.Accommodation ? p.Value * adults
                    : p.Identifier == ServiceAndItemsType.Bed ? p.Value * children
                    : 0m);
            }

            return result;
        }
    }
}
