using Telbebex.Core.Common;

namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Status identifiers of records, as the Quendoo availability feed names them.
    /// </summary>
    public static class StatusType
    {
        /// <summary>
        /// A record added and not yet confirmed.
        /// </summary>
        public const int New = (int)StatusCodeId.New;
    }
}
