using System;
using Telbebex.Framework.Core.Interfaces.Model;

namespace Telbebex.Framework.Core.Events
{
    /// <summary>
    /// The payload of <see cref="NewNotificationEvent"/> and <see cref="RemoveNotificationEvent"/>.
    /// </summary>
    public class NewNotificationEventArgs : EventArgs
    {
        public INotification Notification { get; set; }

        /// <summary>
        /// Gets or sets the action run when the user opens the notification.
        /// </summary>
        public Action OnNotificationOpenedAction { get; set; }
    }
}
