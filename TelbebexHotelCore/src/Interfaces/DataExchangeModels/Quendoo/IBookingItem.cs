using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// One booked room of a booking.
    /// </summary>
    public interface IBookingItem
    {
        bool IsPerRoom { get; set; }

        int BookingItemId { get; set; }

        /// <summary>
        /// Gets or sets the price of each night, by date.
        /// </summary>
        Dictionary<DateTime, decimal> DailyPrices { get; set; }

        decimal Amount { get; set; }

        string Currency { get; set; }

        int ExternalRoomTypeId { get; set; }

        /// <summary>
        /// Gets or sets the quantity; 0 marks a cancelled room.
        /// </summary>
        int Quantity { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the local room extended type.
        /// </summary>
        int? RoomExtendedTypeIdentifier { get; set; }

        int ExternalRateId { get; set; }

        /// <summary>
        /// Gets or sets the main object id of the local price list.
        /// </summary>
        int? PricelistMainId { get; set; }

        string ExternalPackageId { get; set; }

        /// <summary>
        /// Gets or sets the main object id of the local package.
        /// </summary>
        int? PackageMainId { get; set; }

        int Adults { get; set; }

        int Children { get; set; }

        decimal ServicesPrice { get; set; }

        IEnumerable<IService> Services { get; set; }

        IEnumerable<IGuest> Guests { get; set; }

        IEnumerable<IBedPreference> BedPreferences { get; set; }

        /// <summary>
        /// Gets or sets the amount in the program's default currency.
        /// </summary>
        decimal AmountInContextCurrency { get; set; }

        DateTime? CheckinDate { get; set; }

        DateTime? CheckoutDate { get; set; }
    }
}
