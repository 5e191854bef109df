namespace Telbebex.Core.Common
{
    /// <summary>
    /// Enum with notification types
    /// </summary>
    public enum NotificationTypeEnum
    {
        /// <summary>
        /// Implicit values from 0. Reordering changes their numbers.
        /// </summary>
        Created,
        Edited
    }
}
