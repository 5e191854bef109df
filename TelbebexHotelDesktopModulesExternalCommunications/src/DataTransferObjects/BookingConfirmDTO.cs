using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for booking confirm
    /// </summary>
    public class BookingConfirmDTO
    {
        /// <summary>
        /// Gets or sets booking identifier
        /// </summary>
        [JsonProperty("booking_id")]
        public int BookingId { get; set; }

        /// <summary>
        /// Gets or sets revision identifier
        /// </summary>
        [JsonProperty("revision_id")]
        public string RevisionId { get; set; }

        /// <summary>
        /// Gets or sets additional data collection
        /// </summary>
        [JsonProperty("booking_items")]
        public List<AdditionalData> BookingItems { get; set; }
    }
}
