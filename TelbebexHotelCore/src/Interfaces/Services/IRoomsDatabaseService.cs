using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Rooms database service.
    /// </summary>
    public interface IRoomsDatabaseService
    {
        Task<IEnumerable<IRoom>> GetAllRoomsAsync(CancellationToken cancellationToken);

        Task<IRoom> GetRoomByMainObjectId(int mainObjectId);

        /// <summary>
        /// Tells whether the room can take a stay from fromDate to toDate; the stays of the given
        /// operation, if any, are not counted against it.
        /// </summary>
        Task<RoomAvailabilityType> CanAccomodateOnConcreteOperationItemAsync(IOperation operation, IRoom room, DateTime fromDate, DateTime toDate);

        void ChangeRoomStatus(IRoom room, RoomStatusTypes roomStatus);
    }
}
