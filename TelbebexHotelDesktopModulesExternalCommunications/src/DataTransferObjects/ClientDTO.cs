using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Data transfer object for client
    /// </summary>
    public class ClientDTO : IClient
    {
        /// <summary>
        /// Gets or sets value indicating whether client is company
        /// </summary>
        [JsonProperty("is_company")]
        public bool IsCompany { get; set; }

        /// <summary>
        /// Gets or sets name of client
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets email of client
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets phone of client
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets nationality of client
        /// </summary>
        [JsonProperty("nationality")]
        public string Nationality { get; set; }

        /// <summary>
        /// Gets or sets language of client
        /// </summary>
        [JsonProperty("lng_locale")]
        public string LngLocale { get; set; }

        /// <summary>
        /// Gets or sets currency
        /// </summary>
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether client is booking for someone else
        /// </summary>
        [JsonProperty("booking_for_someone_else")]
        public bool BookingForSomeoneElse { get; set; }

        /// <summary>
        /// Gets or sets client's company
        /// </summary>
        [JsonProperty("company")]
        public CompanyDTO Company { get; set; }

        /// <summary>
        /// Read-only explicit view of Company. Code that holds only an IClient cannot replace the
        /// company. Company stays null when the JSON carries no "company" object, so callers must
        /// check the result for null before reading its fields.
        /// </summary>
        ICompany IClient.Company => Company;
    }
}
