using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.AdditionalDTOs
{
    /// <summary>
    /// Represents image source collection data transfer object
    /// </summary>
    public class ImageSourceCollectionDTO
    {
        /// <summary>
        /// Gets or sets sources
        /// </summary>
        [JsonProperty("booking_ota_codes")]
        public IEnumerable<ImageSourceDTO> Sources { get; set; }
    }
}
