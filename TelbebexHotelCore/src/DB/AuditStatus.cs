using Telbebex.Core.Common;

namespace Telbebex.Hotel.Core.DB
{
    /// <summary>
    /// Status identifiers of audited records, as the Quendoo feed names them.
    /// </summary>
    public static class AuditStatus
    {
        /// <summary>
        /// A record in force.
        /// </summary>
        public const int Active = (int)StatusCodeId.Current;
    }
}
