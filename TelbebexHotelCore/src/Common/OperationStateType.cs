namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// States of an operation (a stay or a reservation); the value is the operation state's
    /// Identifier. The FIAS resync reports 0 and 1 as "R", 3 as "A" and 6 as "B".
    /// </summary>
    public enum OperationStateType
    {
        /// <summary>
        /// A reservation not yet confirmed.
        /// </summary>
        NotConfirmed = 0,

        /// <summary>
        /// The name the TANG reader gives to <see cref="NotConfirmed"/>.
        /// </summary>
        NotCompleted = NotConfirmed,

        /// <summary>
        /// A confirmed reservation.
        /// </summary>
        ConfirmedReservation = 1,

        /// <summary>
        /// The name the TANG reader gives to <see cref="ConfirmedReservation"/>.
        /// </summary>
        Reserved = ConfirmedReservation,

        /// <summary>
        /// A reservation with its room attached; the mobile reports count it as occupying the room.
        /// </summary>
        Attached = 2,

        /// <summary>
        /// The guest has arrived.
        /// </summary>
        CheckedIn = 3,

        /// <summary>
        /// The name the TANG reader gives to <see cref="CheckedIn"/>.
        /// </summary>
        Completed = CheckedIn,

        /// <summary>
        /// The name the mobile back end gives to <see cref="CheckedIn"/>.
        /// </summary>
        CheckIn = CheckedIn,

        /// <summary>
        /// The name the mobile back end gives to <see cref="CheckedIn"/>: an operation under way
        /// (a stay with the guest in, a spa operation just made).
        /// </summary>
        Active = CheckedIn,

        /// <summary>
        /// The guest has left.
        /// </summary>
        CheckedOut = 4,

        /// <summary>
        /// The name the mobile back end gives to <see cref="CheckedOut"/>.
        /// </summary>
        CheckOut = CheckedOut,

        /// <summary>
        /// A guaranteed reservation.
        /// </summary>
        Guaranteed = 6,

        /// <summary>
        /// The name the channel managers give to <see cref="ConfirmedReservation"/>: a booking created
        /// or approved on the channel.
        /// </summary>
        Booked = ConfirmedReservation,

        /// <summary>
        /// The name the Quendoo feed gives to <see cref="Booked"/>.
        /// </summary>
        Confirmed = Booked,

        /// <summary>
        /// The name the Quendoo feed gives to <see cref="Booked"/> for the reservations it makes.
        /// </summary>
        Booking = Booked,

        /// <summary>
        /// The name the HotelRunner feed gives to <see cref="Booked"/>.
        /// </summary>
        Reservation = Booked,

        /// <summary>
        /// The name the channel managers give to <see cref="CheckedIn"/>.
        /// </summary>
        Occupied = CheckedIn,

        /// <summary>
        /// The name the channel managers give to <see cref="CheckedOut"/>.
        /// </summary>
        Serviced = CheckedOut,

        /// <summary>
        /// The name the Quendoo availability feed gives to <see cref="CheckedOut"/>.
        /// </summary>
        Checkout = CheckedOut,

        /// <summary>
        /// A booking cancelled on the channel, or an operation deleted.
        /// </summary>
        Deleted = 7,

        /// <summary>
        /// The name the Quendoo feed gives to <see cref="Deleted"/>.
        /// </summary>
        Cancelled = Deleted,

        /// <summary>
        /// The name the HotelRunner feed gives to <see cref="Deleted"/>.
        /// </summary>
        canceled = Deleted,

        /// <summary>
        /// The name the HotelRunner availability feed gives to <see cref="Deleted"/>.
        /// </summary>
        Canceled = Deleted,

        /// <summary>
        /// A channel status the program does not act on.
        /// </summary>
        Undefined = 8,

        /// <summary>
        /// A booking sent; the HotelRunner availability feed does not count it as holding a room.
        /// </summary>
        BookingSent = 9,

        /// <summary>
        /// A closed operation; the HotelRunner availability feed does not count it as holding a room.
        /// </summary>
        Closed = 10,

        /// <summary>
        /// A pre-reservation; the Quendoo availability feed does not count it as holding a room.
        /// </summary>
        PreReserve = 11,

        /// <summary>
        /// An owner's stay checked out; the Quendoo availability feed does not count it as holding a
        /// room.
        /// </summary>
        OwnerCheckout = 12
    }
}
