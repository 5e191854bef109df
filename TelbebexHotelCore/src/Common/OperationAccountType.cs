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
        /// The account of one more guest of the stay.
        /// </summary>
        Customer = 1
    }
}
