using Telbebex.Prism.Events;

namespace Telbebex.Framework.Core.Events
{
    /// <summary>
    /// Published with the status text the splash screen shows while the program starts.
    /// </summary>
    public class SplashScreenStatusChangedEvent : CompositePresentationEvent<string>
    {
    }
}
