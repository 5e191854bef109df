using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Rooms database service.
    /// </summary>
    public interface IRoomsDatabaseService : IDataModelService
    {
        Task<IEnumerable<IRoom>> GetAllRoomsAsync(CancellationToken cancellationToken = default);

        Task<IRoom> GetRoomByMainObjectId(int mainObjectId);

        /// <summary>
        /// Tells whether the room can take a stay from fromDate to toDate; the stays of the given
        /// operation, if any, are not counted against it.
        /// </summary>
        Task<RoomAvailabilityType> CanAccomodateOnConcreteOperationItemAsync(IOperation operation, IRoom room, DateTime fromDate, DateTime toDate);

        void ChangeRoomStatus(IRoom room, RoomStatusTypes roomStatus);

        IEnumerable<IRoom> GetAllRooms();

        /// <summary>
        /// Gets the room of the OperationItemId, or null.
        /// </summary>
        IRoom GetRoomByOperationItemId(int operationItemId);

        /// <summary>
        /// Gets the rooms of the room extended type in the location.
        /// </summary>
        Task<IEnumerable<IRoom>> GetAllRoomsByTypeAndLocation(IRoomExtendedType roomExtendedType, ILocation location);

        /// <summary>
        /// Gets the room as it is now, or null.
        /// </summary>
        Task<IRoom> GetCurrentRoomAsync(IRoom room);
    }
}
