using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.TVSystem
{
    /// <summary>
    /// Represents token data transfer object
    /// </summary>
    public class TokenDTO
    {
        /// <summary>
        /// Token id
        /// </summary>
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
