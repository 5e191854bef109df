namespace Telbebex.Core.Common
{
    /// <summary>
    /// Enum with notification types
    /// </summary>
    public enum NotificationTypes
    {
        /// <summary>
        /// Implicit values from 0. Reordering changes their numbers.
        /// </summary>
        NewItemNotification,
        EditExistingItemNotification
    }
}
