using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for data
    /// </summary>
    public class DataDTO
    {
        /// <summary>
        /// Gets or sets revisions
        /// </summary>
        [JsonProperty("data")]
        public IEnumerable<BookingDTO> Revisions { get; set; }
    }
}
