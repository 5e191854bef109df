/*
 * Maps one object from a reservation room's comments array. channel_note and guest_visible are
 * booleans that default to false when missing, while body and housekeeping are strings.
 */
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class Comment : IComment
    {
        [JsonProperty("body")]
        public string Body { get; set; }

        [JsonProperty("channel_note")]
        public bool ChannelNote { get; set; }

        [JsonProperty("housekeeping")]
        public string Housekeeping { get; set; }

        [JsonProperty("guest_visible")]
        public bool GuestVisible { get; set; }
    }
}
