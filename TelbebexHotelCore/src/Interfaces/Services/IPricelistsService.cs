using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataTransferObjects;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Pricelists domain service: the prices of stays.
    /// </summary>
    public interface IPricelistsService
    {
        /// <summary>
        /// Gets the total price of a stay on a room type by the pricelist.
        /// </summary>
        /// <param name="children">The ages of the children.</param>
        Task<decimal> GetTotalPrice(DateTime fromDate, DateTime toDate, int pricelistId, int roomTypeId, int adults, List<int> children);

        /// <summary>
        /// Gets the total price of the stay the data tells of.
        /// </summary>
        Task<decimal> GetTotalPrice(IPricelistDTO pricelistDTO);
    }
}
