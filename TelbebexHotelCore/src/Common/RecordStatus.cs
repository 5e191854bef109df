using Telbebex.Core.Common;

namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Status identifiers of records, as the HotelRunner availability feed names them.
    /// </summary>
    public static class RecordStatus
    {
        /// <summary>
        /// A record in force.
        /// </summary>
        public const int Active = (int)StatusCodeId.Current;
    }
}
