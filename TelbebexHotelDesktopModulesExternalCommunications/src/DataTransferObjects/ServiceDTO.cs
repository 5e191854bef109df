using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represent service data transfer object
    /// </summary>
    public class ServiceDTO : IService
    {
        /// <summary>
        /// Gets or sets external service identifier
        /// </summary>
        [JsonProperty("service_id")]
        public int ExternalServiceId { get; set; }

        /// <summary>
        /// Gets or sets service and item identifier
        /// </summary>
        [JsonProperty("ext_service_id")]
        public int? ServiceAndItemId { get; set; }

        /// <summary>
        /// Gets or sets service quantity
        /// </summary>
        [JsonProperty("qty")]
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets service price
        /// </summary>
        [JsonProperty("price")]
        public decimal Price { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether service is inclusive
        /// </summary>
        [JsonProperty("is_inclusive")]
        public bool IsInclusive { get; set; }
        
        /// <summary>
        /// Gets or sets value indicating whether service price has been calculated
        /// </summary>
        public bool PriceCulculated { get; set; }
    }
}
