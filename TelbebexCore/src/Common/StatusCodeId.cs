namespace Telbebex.Core.Common
{
    /// <summary>
    /// Statuses of entities
    /// </summary>
    public enum StatusCodeId
    {
        /// <summary>
        /// Used when object is deleted on context
        /// </summary>
        Delete = 1,

        /// <summary>
        /// Entity has only one record with this status
        /// </summary>
        Edit = 2,

        /// <summary>
        /// Used when object is actual
        /// </summary>
        Current = 3,

        /// <summary>
        /// Used when object is invalid
        /// </summary>
        Denied = 4,

        /// <summary>
        /// Used when object is added and not yet confirmed
        /// </summary>
        New = 5
    }
}
