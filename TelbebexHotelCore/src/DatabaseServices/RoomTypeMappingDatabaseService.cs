using System.Collections.Generic;
using System.Linq;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The mappings of the HotelRunner properties' rooms and rate plans to the local room types
    /// and price lists.
    /// </summary>
    public class RoomTypeMappingDatabaseService : DatabaseServiceBase, IRoomTypeMappingDatabaseService
    {
        public RoomTypeMappingDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public IRoomTypeMapping GetRoomByCode(string roomCode, string propertyId)
        {
            return this.Context.Set<RoomTypeMapping>().FirstOrDefault(m => m.RoomCode == roomCode && m.PropertyId == propertyId);
        }

        /// <summary>
        /// Gets the main object id of the online price list, not deleted, whose online identifier
        /// is the rate code, in a location of the property (its HotelRunner id); 0 when there is none.
        /// </summary>
        public int GetLocalRatePlanIdByRatePlanCode(string rateCode, string propertyId)
        {
            return this.Context.Set<Pricelist>()
                .Where(p => !p.IsDeleted && p.IsOnline && p.OnlineIdentifier == rateCode && p.Location != null && p.Location.HRId == propertyId)
                .Select(p => p.MainObjectId)
                .FirstOrDefault() ?? 0;
        }

        public IEnumerable<IRoomTypeMapping> GetAllAvailabilityUpdatableRoomsByPropertyId(string propertyId)
        {
            return this.Context.Set<RoomTypeMapping>().Where(m => m.PropertyId == propertyId && m.IsAvailabilityUpdatable).ToList();
        }

        public IEnumerable<IRoomTypeMapping> GetAllPriceUpdatebleRooms(string propertyId)
        {
            return this.Context.Set<RoomTypeMapping>().Where(m => m.PropertyId == propertyId && m.IsPriceUpdatable).ToList();
        }
    }
}
