/*
 * Shapes an availability update body: a rooms array whose entries each name an inventory code and
 * channel codes and list per-date availability and stop-sale values. Every DateAvailability value
 * is a string, so callers must format dates, counts and flags themselves before serialization.
 */
using System.Collections.Generic;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class RoomsUpdateDTO
    {
        [JsonProperty("rooms")]
        public List<RoomUpdate> Rooms { get; set; }
    }

    public class RoomUpdate
    {
        [JsonProperty("inv_code")]
        public string InventoryCode { get; set; }
        [JsonProperty("channel_codes")]
        public List<string> ChannelCodes { get; set; }
        [JsonProperty("dates")]
        public List<DateAvailability> Dates { get; set; }
    }
    public class DateAvailability
    {
        [JsonProperty("date")]
        public string Date { get; set; }
        [JsonProperty("availability")]
        public string Availability { get; set; }
        [JsonProperty("stop_sale")]
        public string StopSale { get; set; }
    }
}
