using System;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// A record of a mobile notification sent about a booking.
    /// </summary>
    public interface IBookingNotificationDispatch
    {
        /// <summary>
        /// Gets or sets the revision of the booking the notification was about.
        /// </summary>
        string RevisionId { get; set; }

        /// <summary>
        /// Gets or sets when a HotelRunner booking was last changed when the notification was
        /// sent.
        /// </summary>
        DateTime? HRLastModifiedDate { get; set; }
    }
}
