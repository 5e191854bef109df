namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// States of a stay as the mobile back end tells them apart; the value is the operation
    /// state's Identifier.
    /// </summary>
    public enum ReservationStateType
    {
        /// <summary>
        /// A confirmed reservation (the Identifier of <see cref="OperationStateType.ConfirmedReservation"/>).
        /// </summary>
        Reserved = 1,

        /// <summary>
        /// A stay under way, the guest checked in (the Identifier of
        /// <see cref="OperationStateType.CheckedIn"/>).
        /// </summary>
        Active = 3,

        /// <summary>
        /// A stay in a session.
        /// </summary>
        Session = 5
    }
}
