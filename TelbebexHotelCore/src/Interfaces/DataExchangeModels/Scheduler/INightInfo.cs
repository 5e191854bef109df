using System;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Scheduler
{
    /// <summary>
    /// One night of an operation on the scheduler.
    /// </summary>
    public interface INightInfo
    {
        DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the MainObjectId of the room of the night, or null when the item is not a room.
        /// </summary>
        int? RoomId { get; set; }
    }
}
