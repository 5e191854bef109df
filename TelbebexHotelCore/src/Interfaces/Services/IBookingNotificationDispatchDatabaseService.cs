using System;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Database service of the records of mobile notifications sent about bookings.
    /// </summary>
    public interface IBookingNotificationDispatchDatabaseService
    {
        /// <summary>
        /// Gets the last notification sent about the booking, or null.
        /// </summary>
        Task<IBookingNotificationDispatch> GetLatestNotificationForBooking(int bookingId);

        /// <summary>
        /// Records a notification sent about the booking revision.
        /// </summary>
        /// <returns>True if the record was saved, and the notification is to be sent.</returns>
        Task<bool> LogNotificationSent(int bookingId, string revisionId, NotificationTypeEnum notificationType, DateTime? lastModifiedDate);
    }
}
