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
        /// A confirmed reservation.
        /// </summary>
        ConfirmedReservation = 1,

        /// <summary>
        /// A reservation with its room attached; the mobile reports count it as occupying the room.
        /// </summary>
        Attached = 2,

        /// <summary>
        /// The guest has arrived.
        /// </summary>
        CheckedIn = 3,

        /// <summary>
        /// The guest has left.
        /// </summary>
        CheckedOut = 4,

        /// <summary>
        /// A guaranteed reservation.
        /// </summary>
        Guaranteed = 6,

        /// <summary>
        /// A booking cancelled on the channel, or an operation deleted.
        /// </summary>
        Deleted = 7,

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
