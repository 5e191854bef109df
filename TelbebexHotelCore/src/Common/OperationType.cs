namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Kind of an operation.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// A stay in one room.
        /// </summary>
        Room = 0,

        /// <summary>
        /// A group stay.
        /// </summary>
        Group = 1
    }
}
