using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.AdditionalDTOs
{
    /// <summary>
    /// Represents image source data transfer object
    /// </summary>
    public class ImageSourceDTO
    {
        /// <summary>
        /// Gets or sets Code
        /// </summary>
        [JsonProperty("id")]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets icon source
        /// </summary>
        [JsonProperty("favicon")]
        public string IconSource { get; set; }
    }
}
