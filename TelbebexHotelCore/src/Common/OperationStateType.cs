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
        /// The guest has arrived.
        /// </summary>
        CheckedIn = 3,

        /// <summary>
        /// The name the TANG reader gives to <see cref="CheckedIn"/>.
        /// </summary>
        Completed = CheckedIn,

        /// <summary>
        /// The guest has left.
        /// </summary>
        CheckedOut = 4,

        /// <summary>
        /// A guaranteed reservation.
        /// </summary>
        Guaranteed = 6
    }
}
