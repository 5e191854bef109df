using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents mapping data transfer object
    /// </summary>
    public class MapingDataDTO
    {
        /// <summary>
        /// Gets or sets room extended types
        /// </summary>
        [JsonProperty("rooms_types")]
        public IEnumerable<SyncItemDTO> RoomExtendedTypes { get; set; }

        /// <summary>
        /// Gets or sets price lists
        /// </summary>
        [JsonProperty("rates_types")]
        public IEnumerable<SyncItemDTO> PriceLists { get; set; }

        /// <summary>
        /// Gets or sets services
        /// </summary>
        [JsonProperty("services_types")]
        public IEnumerable<SyncItemDTO> Services { get; set; }

        /// <summary>
        /// Gets or sets packages
        /// </summary>
        [JsonProperty("meals_types")]
        public IEnumerable<SyncItemDTO> Packages { get; set; }
    }
}
