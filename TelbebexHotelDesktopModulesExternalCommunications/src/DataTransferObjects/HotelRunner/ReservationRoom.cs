/*
 * Deserializes one room line of a HotelRunner reservation. It covers codes and state, price and
 * nights, guest counts, stay dates, per-day prices, extras, comments, a free-form meta dictionary,
 * and cancellation, tax and promotion totals. Price and Total are decimals while the later totals
 * are doubles, so arithmetic across the two needs an explicit conversion. Explicit
 * IReservationRoom members expose daily prices, extras and comments as interface lists, copying
 * them on each get and casting each element on set.
 */
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class ReservationRoom : IReservationRoom
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("voucher_number")]
        public string VoucherNumber { get; set; }

        [JsonProperty("availability_group")]
        public string AvailabilityGroup { get; set; }

        [JsonProperty("rate_code")]
        public string RateCode { get; set; }

        [JsonProperty("rate_plan_code")]
        public string RatePlanCode { get; set; }

        [JsonProperty("inv_code")]
        public string InvCode { get; set; }

        [JsonProperty("non_refundable")]
        public bool NonRefundable { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        [JsonProperty("total")]
        public decimal Total { get; set; }

        [JsonProperty("nights")]
        public int Nights { get; set; }

        [JsonProperty("meal_plan")]
        public string MealPlan { get; set; }

        [JsonProperty("meal_plan_presentation")]
        public string MealPlanPresentation { get; set; }

        [JsonProperty("total_guest")]
        public int TotalGuest { get; set; }

        [JsonProperty("total_adult")]
        public int TotalAdult { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("checkin_date")]
        public DateTime CheckinDate { get; set; }

        [JsonProperty("checkout_date")]
        public DateTime CheckoutDate { get; set; }

        [JsonProperty("extra_info")]
        public string ExtraInfo { get; set; }

        /// <summary>
        /// DailyPrices, Extras and Comments have no initializer, so they are null when their keys
        /// are absent. The interface getters at the end call Cast on them and need them non-null.
        /// </summary>
        [JsonProperty("daily_prices")]
        public List<DailyPrice> DailyPrices { get; set; }

        [JsonProperty("extras")]
        public List<Extra> Extras { get; set; }

        /// <summary>
        /// Unlike ReservationDTO.UpdatedAt this is not nullable, so a missing key yields
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Newtonsoft.Json fills an object-valued dictionary with JObject or JArray for nested
        /// values and with long or double for numbers, so readers must check each value's type.
        /// </summary>
        [JsonProperty("meta")]
        public Dictionary<string, object> Meta { get; set; }

        /// <summary>
        /// These totals are doubles, unlike the decimal Price and Total above.
        /// </summary>
        [JsonProperty("extras_total")]
        public double ExtrasTotal { get; set; }

        [JsonProperty("fixed_adjustments_total")]
        public double FixedAdjustmentsTotal { get; set; }

        [JsonProperty("included_taxes_total")]
        public double IncludedTaxesTotal { get; set; }

        [JsonProperty("excluded_fees_and_taxes_total")]
        public double ExcludedFeesAndTaxesTotal { get; set; }

        [JsonProperty("cancelation_refund_total")]
        public double CancelationRefundTotal { get; set; }

        [JsonProperty("cancelation_refund_tax_type")]
        public string CancelationRefundTaxType { get; set; }

        [JsonProperty("cancelation_penalty_total")]
        public double CancelationPenaltyTotal { get; set; }

        [JsonProperty("cancelation_penalty_tax_type")]
        public string CancelationPenaltyTaxType { get; set; }

        /// <summary>
        /// Starting with an empty list keeps ChildAges non-null when the key is absent. An explicit
        /// JSON null still replaces it with null.
        /// </summary>
        [JsonProperty("child_ages")]
        public List<int> ChildAges { get; set; } = new List<int>();

        [JsonProperty("promotions_total")]
        public double PromotionsTotal { get; set; }

        [JsonProperty("room_base_price")]
        public double RoomBasePrice { get; set; }

        [JsonProperty("room_sub_total")]
        public double RoomSubTotal { get; set; }

        [JsonProperty("comments")]
        public List<Comment> Comments { get; set; }

        /// <summary>
        /// Each get builds a new list, so edits to it do not reach DailyPrices. The setter throws
        /// if an element is not a DailyPrice.
        /// </summary>
        List<IDailyPrice> IReservationRoom.DailyPrices { get => DailyPrices.Cast<IDailyPrice>().ToList(); set => DailyPrices = value.Cast<DailyPrice>().ToList(); }
        List<IExtra> IReservationRoom.Extras { get => Extras.Cast<IExtra>().ToList(); set => Extras = value.Cast<Extra>().ToList(); }
        List<IComment> IReservationRoom.Comments { get => Comments.Cast<IComment>().ToList(); set => Comments = value.Cast<Comment>().ToList(); }
    }
}
