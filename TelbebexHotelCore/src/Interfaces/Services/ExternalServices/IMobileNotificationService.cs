using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;

namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// Sends push notifications about bookings to the mobile app.
    /// </summary>
    public interface IMobileNotificationService
    {
        /// <summary>
        /// Notifies about the bookings not yet notified; for a booking notified before, the
        /// condition tells whether the last notification still holds.
        /// </summary>
        Task SendMobileNotifications(IEnumerable<IBooking> reservations, Func<IBooking, IBookingNotificationDispatch, bool> condition);
    }
}
