using Telbebex.Core.Common;

namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Status identifiers of payments, as the HotelRunner feed names them.
    /// </summary>
    public static class BookingStatus
    {
        /// <summary>
        /// A payment in force.
        /// </summary>
        public const int Confirmed = (int)StatusCodeId.Current;
    }
}
