/*
 * Declares one booked room of a HotelRunner reservation: its codes and rate plan, price and
 * totals, nights, meal plan, guest counts, stay dates, and nested daily prices, extras and
 * comments. Price and Total are decimal, while the extras, adjustment, tax, cancellation,
 * promotion and base totals are double.
 */
using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// One booked room of a HotelRunner reservation.
    /// </summary>
    public interface IReservationRoom
    {
        int Id { get; set; }

        string State { get; set; }

        string Code { get; set; }

        string VoucherNumber { get; set; }

        string AvailabilityGroup { get; set; }

        string RateCode { get; set; }

        string RatePlanCode { get; set; }

        string InvCode { get; set; }

        bool NonRefundable { get; set; }

        decimal Price { get; set; }

        decimal Total { get; set; }

        int Nights { get; set; }

        string MealPlan { get; set; }

        string MealPlanPresentation { get; set; }

        int TotalGuest { get; set; }

        int TotalAdult { get; set; }

        string Name { get; set; }

        /// <summary>
        /// The room has its own check-in and check-out dates, separate from the reservation's.
        /// </summary>
        DateTime CheckinDate { get; set; }

        DateTime CheckoutDate { get; set; }

        string ExtraInfo { get; set; }

        List<IDailyPrice> DailyPrices { get; set; }

        List<IExtra> Extras { get; set; }

        DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Values are typed as object, so readers must cast each entry to the type they expect.
        /// </summary>
        Dictionary<string, object> Meta { get; set; }

        double ExtrasTotal { get; set; }

        double FixedAdjustmentsTotal { get; set; }

        double IncludedTaxesTotal { get; set; }

        double ExcludedFeesAndTaxesTotal { get; set; }

        double CancelationRefundTotal { get; set; }

        string CancelationRefundTaxType { get; set; }

        double CancelationPenaltyTotal { get; set; }

        string CancelationPenaltyTaxType { get; set; }

        List<int> ChildAges { get; set; }

        double PromotionsTotal { get; set; }

        double RoomBasePrice { get; set; }

        double RoomSubTotal { get; set; }

        List<IComment> Comments { get; set; }
    }
}
