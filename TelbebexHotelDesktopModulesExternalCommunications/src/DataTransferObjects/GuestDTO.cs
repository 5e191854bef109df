using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for guest
    /// </summary>
    public class GuestDTO : IGuest
    {
        /// <summary>
        /// Gets or sets full name of guest
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether guest is adult
        /// </summary>
        [JsonProperty("is_adult")]
        public bool? IsAdult { get; set; }

        /// <summary>
        /// Gets or sets age of the guest
        /// </summary>
        [JsonProperty("age")]
        public int? Age { get; set; }
    }
}
