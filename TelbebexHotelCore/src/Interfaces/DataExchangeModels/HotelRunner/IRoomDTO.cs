/*
 * Declares a HotelRunner room with its rate plan: codes that link it to inventory and channels,
 * names and texts, capacities, pricing type, and flags for which updates it accepts and whether it
 * sells online.
 */
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// A room and rate plan as HotelRunner lists it.
    /// </summary>
    public interface IRoomDTO
    {
        int Id { get; set; }

        string Code { get; set; }

        string AvailabilityGroup { get; set; }

        string RateCode { get; set; }

        string RatePlanCode { get; set; }

        string GroupCode { get; set; }

        int RatePlanId { get; set; }

        string RatePlanName { get; set; }

        string CorporateCode { get; set; }

        bool ShowRefundableRate { get; set; }

        bool NonRefundable { get; set; }

        string InvCode { get; set; }

        string ReportInvCode { get; set; }

        string Name { get; set; }

        /// <summary>
        /// Three separate flags govern availability, restriction and price updates for this room.
        /// </summary>
        bool AvailabilityUpdate { get; set; }

        bool RestrictionsUpdate { get; set; }

        bool PriceUpdate { get; set; }

        string PricingType { get; set; }

        string Description { get; set; }

        string Policy { get; set; }

        /// <summary>
        /// Both capacities are nullable, so a room may leave either limit unset.
        /// </summary>
        int? RoomCapacity { get; set; }

        int? AdultCapacity { get; set; }

        bool IsMaster { get; set; }

        bool Shared { get; set; }

        List<string> ChannelCodes { get; set; }

        bool SellOnline { get; set; }
    }
}
