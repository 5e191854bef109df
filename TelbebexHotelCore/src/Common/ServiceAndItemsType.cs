namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Kinds of services and items.
    /// </summary>
    public enum ServiceAndItemsType
    {
        /// <summary>
        /// The item that reserves a room for one night.
        /// </summary>
        ReserveItem = 0
    }
}
