using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// Sends the locations' room types, price lists, services and availability to Quendoo.
    /// </summary>
    public interface IQuendooSyncronizationService
    {
        /// <summary>
        /// Sends the room types, price lists, services and packages of every API key's locations.
        /// </summary>
        Task SendSyncronizationData();

        /// <summary>
        /// Sends the room types, price lists, services and packages of the locations of the API
        /// key.
        /// </summary>
        Task SendSyncronizationData(KeyValuePair<string, List<ILocation>> pair);

        /// <summary>
        /// Sends the availability of every API key's locations.
        /// </summary>
        Task SendRoomTypesSyncByQuantitiesAndDatesData();

        /// <summary>
        /// Sends the availability of the locations of the API key.
        /// </summary>
        Task SendRoomTypesSyncByQuantitiesAndDatesData(KeyValuePair<string, List<ILocation>> pair);
    }
}
