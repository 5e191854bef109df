using Telbebex.Core.Common;

namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Status identifiers of records, as the Quendoo availability feed names them.
    /// </summary>
    public static class StatusType
    {
        /// <summary>
        /// A record in force (the feed's name for <see cref="StatusCodeId.Current"/>).
        /// </summary>
        public const int New = (int)StatusCodeId.Current;
    }
}
