using Telbebex.Prism.Events;

namespace Telbebex.Framework.Core.Events
{
    /// <summary>
    /// Published when a new notification is to be shown.
    /// </summary>
    public class NewNotificationEvent : CompositePresentationEvent<NewNotificationEventArgs>
    {
    }
}
