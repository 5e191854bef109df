/*
 * Extends the address mapping with billing keys for bill type, tax office, tax id, company and
 * names, so one JSON billing object fills both the inherited address properties and these.
 * ReservationDTO uses it for its billing_address key.
 */
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class BillingAddressDTO : AddressDTO, IBillingAddressDTO
    {
        [JsonProperty("bill_type")]
        public string BillType { get; set; }

        [JsonProperty("tax_office")]
        public string TaxOffice { get; set; }

        [JsonProperty("tax_id")]
        public string TaxId { get; set; }

        [JsonProperty("company")]
        public string Company { get; set; }

        [JsonProperty("firstname")]
        public string Firstname { get; set; }

        [JsonProperty("lastname")]
        public string Lastname { get; set; }
    }
}
