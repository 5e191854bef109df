using Telbebex.Hotel.Core.Common;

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
    }
}
