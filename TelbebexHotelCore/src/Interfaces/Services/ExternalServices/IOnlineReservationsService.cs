using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;

namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// A channel manager's reservations feed: polls the channel and keeps the bookings waiting to
    /// become reservations.
    /// </summary>
    public interface IOnlineReservationsService
    {
        /// <summary>
        /// Raised when the waiting bookings change.
        /// </summary>
        event EventHandler ReservationDataChanged;

        /// <summary>
        /// Gets the timer that polls the channel.
        /// </summary>
        Timer Timer { get; }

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
        /// Takes the booking out of the waiting bookings and withdraws its notification.
        /// </summary>
        void RemoveBooking(IBooking booking);

        /// <summary>
        /// Starts polling the channel.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops polling the channel.
        /// </summary>
        void Stop();
    }
}
