namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Operation states as the TV system feed names them; the value is the operation state's
    /// Identifier.
    /// </summary>
    public enum OperationState
    {
        /// <summary>
        /// A stay with the guest in the room, whose bill the TV shows.
        /// </summary>
        Paid = (int)OperationStateType.CheckedIn
    }
}
