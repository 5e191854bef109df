/*
 * Logs the mobile notifications sent about bookings. One call adds a record of a sent notification
 * and saves it at once, and the other reads back the newest record for a booking. Both go through
 * the Context that DatabaseServiceBase provides from the data context passed in.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The records of the mobile notifications sent about bookings.
    /// </summary>
    public class BookingNotificationDispatchDatabaseService : DatabaseServiceBase, IBookingNotificationDispatchDatabaseService
    {
        public BookingNotificationDispatchDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        /// <summary>
        /// The record with the highest BookingNotificationDispatchId counts as the latest, so id
        /// order decides it, not HRLastModifiedDate. A booking with no record gives null.
        /// </summary>
        public async Task<IBookingNotificationDispatch> GetLatestNotificationForBooking(int bookingId)
        {
            return await this.Context.Set<BookingNotificationDispatch>()
                .Where(d => d.BookingId == bookingId)
                .OrderByDescending(d => d.BookingNotificationDispatchId)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Adds the record and saves it at once.
        /// </summary>
        public async Task<bool> LogNotificationSent(int bookingId, string revisionId, NotificationTypeEnum notificationType, DateTime? lastModifiedDate)
        {
            // The record is only added to the set here; nothing reaches the database until the
            // save on the next line.
            this.Context.Set<BookingNotificationDispatch>().Add(new BookingNotificationDispatch
            {
                BookingId = bookingId,
                RevisionId = revisionId,
                NotificationType = notificationType,
                HRLastModifiedDate = lastModifiedDate
            });
            // The result is true only when the save reports more than zero entities written, and
            // false when it reports none.
            return await this.SaveChangesAsync() > 0;
        }
    }
}
