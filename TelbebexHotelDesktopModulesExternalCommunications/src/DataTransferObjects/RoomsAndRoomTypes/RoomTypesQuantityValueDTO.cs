using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.RoomsAndRoomTypes
{
    /// <summary>
    /// Represents synchronized room types quantity value data transfer object
    /// </summary>
    public class RoomTypesQuantityValueDTO
    {
        /// <summary>
        /// Gets or sets synchronized by date quantities
        /// </summary>
        [JsonProperty("values")]
        public IEnumerable<RoomTypeQuantityByDateSyncronizationDTO> SyncronizationQuantitiesInternal { get; set; }
    }
}
