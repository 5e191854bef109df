/*
 * Maps a HotelRunner address JSON object onto IAddressDTO, using Newtonsoft.Json attributes so
 * snake_case keys such as country_code and street_2 fill the PascalCase properties. Every field is
 * a string and stays null when its key is absent.
 */
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class AddressDTO :IAddressDTO
    {
        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("country_code")]
        public string CountryCode { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("street")]
        public string Street { get; set; }

        [JsonProperty("street_2")]
        public string Street2 { get; set; }
    }
}
