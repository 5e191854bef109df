using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.Operations.Helpers.DataTransferObjects.ExternalData
{
    /// <summary>
    /// Model of hotel location (branch) and its room types quantities
    /// </summary>
    public class LocationRoomTypesDTO
    {
        /// <summary>
        /// Gets or sets the location identifier.
        /// </summary>
        /// <value>
        /// The location identifier.
        /// </value>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the name of the location.
        /// </summary>
        /// <value>
        /// The name of the location.
        /// </value>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the room types.
        /// </summary>
        /// <value>
        /// The room types.
        /// </value>
        public IEnumerable<RoomTypesQuantityDTO> RoomTypes { get; set; }
    }
}
