/*
 * One row of the all-bookings list: booking id, stay dates, client name, platform name and whether
 * the booking was edited.
 */
using System;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models.MobileNotification
{
    public class MobileNotificationBookingPreviewDTO
    {
        public int BookingId { get; set; }
        public DateTime CheckinDate { get; set; }
        public DateTime CheckoutDate { get; set; }
        public string ClientName { get; set; }
        public string Platform { get; set; }
        public bool IsEdited { get; set; }
    }
}
