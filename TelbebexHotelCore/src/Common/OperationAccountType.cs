namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Kind of an operation account.
    /// </summary>
    public enum OperationAccountType
    {
        /// <summary>
        /// The account of the room, held by the titular guest.
        /// </summary>
        Room = 0,

        /// <summary>
        /// The name the FIAS resync gives to <see cref="Room"/>: the account whose customer is
        /// reported as the guest.
        /// </summary>
        Main = Room,

        /// <summary>
        /// The name the mobile back end gives to <see cref="Room"/>: the basic account, whose
        /// customer is the titular of the operation.
        /// </summary>
        Basic = Room,

        /// <summary>
        /// The account of one more guest of the stay.
        /// </summary>
        Customer = 1,

        /// <summary>
        /// The name the TV system feed gives to <see cref="Room"/>: the account of the titular guest.
        /// </summary>
        Titular = Room
    }
}
