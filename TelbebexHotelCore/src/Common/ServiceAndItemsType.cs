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
        ReserveItem = 0,

        /// <summary>
        /// The accommodation of one guest in the room.
        /// </summary>
        Accommodation = 1,

        /// <summary>
        /// The bed of one guest in the room.
        /// </summary>
        Bed = 2,

        /// <summary>
        /// A service sold to a guest.
        /// </summary>
        Service = 3,

        /// <summary>
        /// A category of spa services.
        /// </summary>
        SpaServicesCategory = 4,

        /// <summary>
        /// An advance payment charged on an account.
        /// </summary>
        Advance = 6,

        /// <summary>
        /// A service sold as part of a package.
        /// </summary>
        PackageService = 7
    }
}
