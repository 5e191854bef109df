using Telbebex.Prism.Events;

namespace Telbebex.Framework.Core.Events
{
    /// <summary>
    /// Published when the application skin has changed.
    /// </summary>
    public class SkinChangedEvent : CompositePresentationEvent<object>
    {
    }
}
