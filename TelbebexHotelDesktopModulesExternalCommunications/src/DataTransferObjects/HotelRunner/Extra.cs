/*
 * Maps one entry of a reservation room's extras array into IExtra: name and code, price figures as
 * decimals, quantity, repeat type and two flags. The value-typed properties default to 0 or false
 * when their key is absent.
 */
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class Extra : IExtra
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        [JsonProperty("base_price")]
        public decimal BasePrice { get; set; }

        /// <summary>
        /// The JSON key comes from the attribute, not the property name, so this property is filled
        /// from total.
        /// </summary>
        [JsonProperty("total")]
        public decimal Totoal { get; set; }

        [JsonProperty("promotions_total")]
        public decimal PromotionsTotal { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("repeat_type")]
        public string RepeatType { get; set; }

        [JsonProperty("included_in_price")]
        public bool IncludedInPrice { get; set; }

        [JsonProperty("is_extra")]
        public bool IsExtra { get; set; }
    }
}
