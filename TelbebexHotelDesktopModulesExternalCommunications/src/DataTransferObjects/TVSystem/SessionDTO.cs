using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.TVSystem
{
    /// <summary>
    /// Represents session data transfer object
    /// </summary>
    public class SessionDTO
    {
        /// <summary>
        /// Session id
        /// </summary>
        [JsonProperty("session")]
        public string Session { get; set; }
    }
}
