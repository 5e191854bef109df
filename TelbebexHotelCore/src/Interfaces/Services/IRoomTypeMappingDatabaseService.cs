using System.Collections.Generic;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Database service of the mappings of HotelRunner rooms and rate plans.
    /// </summary>
    public interface IRoomTypeMappingDatabaseService
    {
        /// <summary>
        /// Gets the mapping of the room code of the property, or null.
        /// </summary>
        IRoomTypeMapping GetRoomByCode(string roomCode, string propertyId);

        /// <summary>
        /// Gets the main object id of the local price list the rate code of the property is mapped
        /// to.
        /// </summary>
        int GetLocalRatePlanIdByRatePlanCode(string rateCode, string propertyId);

        /// <summary>
        /// Gets the mappings of the property whose availability is sent to HotelRunner.
        /// </summary>
        IEnumerable<IRoomTypeMapping> GetAllAvailabilityUpdatableRoomsByPropertyId(string propertyId);

        /// <summary>
        /// Gets the mappings of the property whose prices are sent to HotelRunner.
        /// </summary>
        IEnumerable<IRoomTypeMapping> GetAllPriceUpdatebleRooms(string propertyId);
    }
}
