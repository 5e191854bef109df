/*
 * Detail view of one booking returned by the booking-details endpoint. It combines the booking's
 * own fields with names looked up for its single item: room type, price list and package. It also
 * carries that item's guest counts and id.
 */
using System;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.MobileNotification;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.MobileNotifications
{
    public class MobileNotificationBookingDTO : INotificationDTO
    {
        public string BookingPlatformName { get; set; }
        public DateTime CheckinDate { get; set; }
        public DateTime CheckoutDate { get; set; }
        public string ClientName { get; set; }
        public string AdditionalNotes { get; set; }
        public decimal Price { get; set; }
        public int BookingId { get; set; }
        /// <summary>
        /// Holds the room type's display name, or empty when none is found.
        /// </summary>
        public string RoomExtendedType { get; set; }
        public string RevisionId { get; set; }
        public int BookingItemId { get; set; }
        public string PriceListName { get; set; }
        public string PackageName { get; set; }
        public int AdultsCount { get; set; }
        public int ChildrenCount { get; set; }
        /// <summary>
        /// GetBookingDetails does not set this, so there it keeps the DateTime default.
        /// </summary>
        public DateTime CreateDateTime { get; set; }
    }
}
