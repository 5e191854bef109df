using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// The HotelRunner reservations feed: polls the reservations of the locations' properties and
    /// keeps the bookings waiting to become reservations.
    /// </summary>
    public interface IHotelRunnerReservationService
    {
        /// <summary>
        /// Raised when the waiting bookings change.
        /// </summary>
        event EventHandler ReservationDataChanged;

        /// <summary>
        /// Gets the timer that polls HotelRunner.
        /// </summary>
        Timer Timer { get; }

        /// <summary>
        /// Gets the bookings waiting to become reservations.
        /// </summary>
        IEnumerable<IBooking> Bookings { get; }

        /// <summary>
        /// Takes the booking out of the waiting bookings and withdraws its notification.
        /// </summary>
        void RemoveBooking(IBooking booking);

        /// <summary>
        /// Makes the reservation of the booking; gives whether it was made, with a translation key.
        /// </summary>
        Task<Tuple<bool, string>> SaveOnlineReservation(IBooking booking);

        /// <summary>
        /// Converts a HotelRunner reservation into a booking of the property's locations.
        /// </summary>
        IBooking ConvertReservationToBooking(IReservationDTO reservation, KeyValuePair<string, List<ILocation>> pair);

        /// <summary>
        /// Gets the action that opens the channel manager page.
        /// </summary>
        Action GetDefaultnotificationCallBack();

        /// <summary>
        /// Takes out of the waiting bookings those that have been made into reservations.
        /// </summary>
        Task UpdateHotelRunnerReservations();

        /// <summary>
        /// Gets the first of the rooms free for the booking item's dates, or null.
        /// </summary>
        Task<IRoom> SetRoom(IBookingItem bookingItem, IBooking booking, IEnumerable<IRoom> rooms, IOperation operation = null);

        /// <summary>
        /// Gets the first room of the type in the booking's locations free for the booking's dates
        /// and not among the used rooms, or null.
        /// </summary>
        Task<IRoom> SetRoom(IRoomExtendedType roomExtendedType, IBooking booking, IOperation operation = null, IList<IRoom> usedRooms = null);

        /// <summary>
        /// Gets what the reservation of the booking item in the location is filled with.
        /// </summary>
        Task<IInitializeOperationOptionsExtended> GenerateOption(IBooking booking, IBookingItem bookingItem, ILocation location);

        /// <summary>
        /// Starts polling HotelRunner.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops polling HotelRunner.
        /// </summary>
        void Stop();
    }
}
