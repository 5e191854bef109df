using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.SyncDataTransferObjects
{
    /// <summary>
    /// Represents synchronization request data transfer object
    /// </summary>
    public class SyncRequestDTO
    {
        /// <summary>
        /// Gets or sets location synchronization
        /// </summary>
        [JsonProperty("property")]
        public LocationSyncronizationDTO Property { get; set; }
    }
}
