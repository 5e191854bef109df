using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    /// <summary>
    /// Represents reservation response data transfer object
    /// </summary>
    public class ReservationResponseDTO
    {
        /// <summary>
        /// Gets or sets reservations
        /// </summary>
        [JsonProperty("reservations")]
        public List<ReservationDTO> Reservations { get; set; }

        /// <summary>
        /// Gets or sets count of reservations on the response
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets current page
        /// </summary>
        [JsonProperty("current_page")]
        public int CurrentPage { get; set; }

        /// <summary>
        /// Gets or sets total count of pages
        /// </summary>
        [JsonProperty("pages")]
        public int Pages { get; set; }
    }
}
