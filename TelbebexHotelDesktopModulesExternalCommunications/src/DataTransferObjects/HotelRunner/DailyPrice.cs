/*
 * Maps one entry of a reservation room's daily_prices array: a date with its price, original price
 * and discount as decimals. Because neither type is nullable, a missing number leaves 0 and a
 * missing date leaves DateTime.MinValue.
 */
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;
using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class DailyPrice : IDailyPrice
    {
        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        [JsonProperty("original_price")]
        public decimal OriginalPrice { get; set; }

        [JsonProperty("discount")]
        public decimal Discount { get; set; }

        [JsonProperty("rate_code")]
        public string RateCode { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
