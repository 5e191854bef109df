using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represent synchronization data transfer object location
    /// </summary>
    public class LocationSyncronizationDTO : SyncItemDTO
    {
        /// <summary>
        /// Gets or sets mapping data
        /// </summary>
        [JsonProperty("mapping_data")]
        public MapingDataDTO MappingData { get; set; }
    }
}
