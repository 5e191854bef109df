using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents a model for Room and contains properties for Room.
    /// </summary>
    public class RoomModel
    {
        /// <summary>
        /// Gets or sets the id of the room.
        /// </summary>
        public int RoomId { get; set; }

        /// <summary>
        /// Gets or sets the number of the room.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the floor of the room.
        /// </summary>
        public string Floor { get; set; }

        /// <summary>
        /// Gets or sets the building of the room.
        /// </summary>
        public string Building { get; set; }

        /// <summary>
        /// Gets or sets the location of the room.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the status of the room.
        /// </summary>
        public RoomStatusTypes Status { get; set; }

        /// <summary>
        /// Gets or sets the type of the room.
        /// </summary>
        public RoomTypeViewModel RoomType { get; set; }
    }

    /// <summary>
    /// Represents a model for a room type.
    /// </summary>
    public class RoomTypeViewModel
    {
        /// <summary>
        /// Gets or sets the type's id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the type's description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the max capacity of the type.
        /// </summary>
        public int MaxCapacity { get; set; }
    }
}
