using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents additional data for booking item
    /// </summary>
    public class AdditionalData
    {
        /// <summary>
        /// Gets or sets booking item identifier
        /// </summary>
        [JsonProperty("booking_item_id")]
        public int? BookingItemId { get; set; }

        /// <summary>
        /// Gets or sets external reservation number
        /// </summary>
        [JsonProperty("ext_reservation_id")]
        public string ExternalReservationNumber { get; set; }

        /// <summary>
        /// Gets or sets self checkin code
        /// </summary>
        [JsonProperty("self_checkin_code")]
        public string SelfCheckinCode { get; set; }

        /// <summary>
        /// Gets or sets room's number
        /// </summary>
        [JsonProperty("room_number")]
        public string RoomNumber { get; set; }
    }
}
