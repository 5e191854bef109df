using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;

namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// The Quendoo reservations feed: polls the bookings of the locations' API keys and keeps the
    /// bookings waiting to become reservations.
    /// </summary>
    public interface IQuendooReservationService
    {
        /// <summary>
        /// Raised when the waiting bookings change.
        /// </summary>
        event EventHandler ReservationDataChanged;

        /// <summary>
        /// Raised when a booking has been confirmed back to Quendoo; the booking is the sender.
        /// </summary>
        event EventHandler ReservationConfirmationChanged;

        /// <summary>
        /// Gets or sets the timer that polls Quendoo.
        /// </summary>
        Timer Timer { get; set; }

        Action OnConfirmReservation { get; set; }

        /// <summary>
        /// Gets the bookings waiting to become reservations.
        /// </summary>
        IEnumerable<IBooking> Bookings { get; }

        /// <summary>
        /// Makes the reservation of the booking; gives whether it was made, with a translation key.
        /// </summary>
        Task<Tuple<bool, string>> SaveOnlineReservation(IBooking booking);

        /// <summary>
        /// Gets the action that opens the channel manager page.
        /// </summary>
        Action GetDefaultnotificationCallBack();

        /// <summary>
        /// Takes the booking out of the waiting bookings and confirms it back to Quendoo with the
        /// operations made from it.
        /// </summary>
        Task ConfirmBooking(IBooking revisionToConfirm);

        /// <summary>
        /// Takes the booking out of the waiting bookings and withdraws its notification.
        /// </summary>
        void RemoveBooking(IBooking booking);

        /// <summary>
        /// Tells whether the booking changes reservations already made.
        /// </summary>
        bool IsBookingEdited(IBooking booking);

        /// <summary>
        /// Starts polling Quendoo.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops polling Quendoo.
        /// </summary>
        void Stop();
    }
}
