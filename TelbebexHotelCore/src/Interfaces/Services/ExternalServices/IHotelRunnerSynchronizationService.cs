using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// Sends availability and prices to HotelRunner and reads its rooms.
    /// </summary>
    public interface IHotelRunnerSynchronizationService
    {
        /// <summary>
        /// Sends a daily availability update; gives whether HotelRunner accepted it.
        /// </summary>
        Task<bool> UpdateIRoomsDailyAsync(string data, string token, string id, string propertyId);

        /// <summary>
        /// Sends the prices of the property's mapped rate plans.
        /// </summary>
        Task SynchronizePrices(string propertyId);

        /// <summary>
        /// Sends the availability of the property, or of all properties when none is given; a
        /// yearly update first sends the full room counts for a year.
        /// </summary>
        Task SendSynchronizationData(bool isAnualUpdate = false, string propertyId = null);

        /// <summary>
        /// Gets the rooms and rate plans of the property, or null when there are none.
        /// </summary>
        Task<List<IRoomTypeMapping>> GetSyncronizationData(string token, string id);

        /// <summary>
        /// Forgets the availability last sent for the property.
        /// </summary>
        void RemoveHrIdFromFile(string hrId);
    }
}
