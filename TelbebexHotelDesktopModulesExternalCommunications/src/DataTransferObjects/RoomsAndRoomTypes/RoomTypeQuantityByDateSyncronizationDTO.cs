using Newtonsoft.Json;
using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.RoomsAndRoomTypes
{
    /// <summary>
    /// Represents room type quantity by date syncronization data transfer object
    /// </summary>
    public class RoomTypeQuantityByDateSyncronizationDTO
    {
        /// <summary>
        /// Gets or sets room type identifier
        /// </summary>
        [JsonProperty("ext_room_id")]
        public int RoomTypeId { get; set; }

        /// <summary>
        /// Gets or sets date
        /// </summary>
        [JsonProperty("date")]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Gets or sets quantity
        /// </summary>
        [JsonProperty("qty")]
        public int? Quantity { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether is closed
        /// </summary>
        [JsonProperty("closed")]
        public bool? IsClosed { get; set; }

        /// <summary>
        /// Gets or sets from date
        /// </summary>
        [JsonProperty("date_from")]
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// Gets or sets to date
        /// </summary>
        [JsonProperty("date_to")]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether is opened
        /// </summary>
        [JsonProperty("opened")]
        public bool? IsOpened { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether is default quantity
        /// </summary>
        [JsonProperty("priority")]
        public bool? IsDefaultQuantity { get; set; }
    }
}
