using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.AdditionalDTOs
{
    /// <summary>
    /// Represents data transfer object for data
    /// </summary>
    public class DataDTO
    {
        /// <summary>
        /// Gets or sets image sources
        /// </summary>
        [JsonProperty("data")]
        public ImageSourceCollectionDTO ImageSources { get; set; }
    }
}
