using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A room: the operation item a stay is booked on.
    /// </summary>
    public interface IRoom : IOperationItem
    {
        string Number { get; set; }

        RoomStatusTypes RoomStatus { get; set; }

        /// <summary>
        /// Number of guests the room takes; 0 means the room type's maximum applies.
        /// </summary>
        int Capacity { get; set; }

        int MainObjectId { get; set; }

        string BuildingNumber { get; set; }

        string Floor { get; set; }

        ILocation Location { get; set; }
    }
}
