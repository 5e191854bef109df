/*
 * Maps a HotelRunner room and rate-plan definition. It covers codes, rate plan identity, flags for
 * which kinds of update are enabled, pricing type, description and policy text, capacities and the
 * channel codes the room is sold on. RoomListResponse wraps the rooms array of a list response so
 * a whole response body deserializes in one call.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class RoomDTO : Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner.IRoomDTO
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("availability_group")]
        public string AvailabilityGroup { get; set; }

        [JsonProperty("rate_code")]
        public string RateCode { get; set; }

        [JsonProperty("rate_plan_code")]
        public string RatePlanCode { get; set; }

        [JsonProperty("group_code")]
        public string GroupCode { get; set; }

        [JsonProperty("rate_plan_id")]
        public int RatePlanId { get; set; }

        [JsonProperty("rate_plan_name")]
        public string RatePlanName { get; set; }

        [JsonProperty("corporate_code")]
        public string CorporateCode { get; set; }

        [JsonProperty("show_refundable_rate")]
        public bool ShowRefundableRate { get; set; }

        [JsonProperty("non_refundable")]
        public bool NonRefundable { get; set; }

        [JsonProperty("inv_code")]
        public string InvCode { get; set; }

        [JsonProperty("report_inv_code")]
        public string ReportInvCode { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The three update flags default to false when their keys are missing.
        /// </summary>
        [JsonProperty("availability_update")]
        public bool AvailabilityUpdate { get; set; }

        [JsonProperty("restrictions_update")]
        public bool RestrictionsUpdate { get; set; }

        [JsonProperty("price_update")]
        public bool PriceUpdate { get; set; }

        [JsonProperty("pricing_type")]
        public string PricingType { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("policy")]
        public string Policy { get; set; }

        /// <summary>
        /// The capacities are nullable, so an unknown capacity stays null rather than reading as 0.
        /// </summary>
        [JsonProperty("room_capacity")]
        public int? RoomCapacity { get; set; }

        [JsonProperty("adult_capacity")]
        public int? AdultCapacity { get; set; }

        [JsonProperty("is_master")]
        public bool IsMaster { get; set; }

        [JsonProperty("shared")]
        public bool Shared { get; set; }

        [JsonProperty("channel_codes")]
        public List<string> ChannelCodes { get; set; }

        [JsonProperty("sell_online")]
        public bool SellOnline { get; set; }
    }
    /// <summary>
    /// Rooms stays null if the response has no rooms key.
    /// </summary>
    public class RoomListResponse
    {
        [JsonProperty("rooms")]
        public List<RoomDTO> Rooms { get; set; }
    }
}
