using Telbebex.Prism.Events;

namespace Telbebex.Framework.Core.Events
{
    /// <summary>
    /// Published when a notification is to be withdrawn; the notification is matched by its MessageId.
    /// </summary>
    public class RemoveNotificationEvent : CompositePresentationEvent<NewNotificationEventArgs>
    {
    }
}
