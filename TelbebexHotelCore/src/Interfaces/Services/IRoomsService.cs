using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Rooms domain service.
    /// </summary>
    public interface IRoomsService
    {
        /// <summary>
        /// Gives the room status that results from adding a status to the current one.
        /// </summary>
        RoomStatusTypes AddStatus(RoomStatusTypes currentStatus, RoomStatusTypes status);

        /// <summary>
        /// Gets the rooms free for the whole period; the operation being edited does not take its
        /// own room.
        /// </summary>
        /// <param name="operationId">The id of the operation being edited, or 0.</param>
        Task<IEnumerable<IRoom>> GetAvailableRooms(DateTime fromDate, DateTime toDate, int operationId = 0, CancellationToken cancellationToken = default);

        /// <summary>
        /// Tells whether any room of the item's room type is free for the whole period.
        /// </summary>
        Task<bool> AnyAvailableRoomsByType(IOperationItem operationItem, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Tells whether the room can take a stay from fromDate to toDate; the stays of the given
        /// operation, if any, are not counted against it.
        /// </summary>
        Task<RoomAvailabilityType> IsRoomAvailableAsync(IOperation operation, IRoom room, DateTime fromDate, DateTime toDate);
    }
}
