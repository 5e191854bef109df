using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Prism.Events;

namespace Telbebex.Hotel.Core.Events
{
    /// <summary>
    /// Published when a spa operation has been saved; the payload is the saved spa operation.
    /// </summary>
    public class SpaOperationsChangedEvent : CompositePresentationEvent<ISpaOperation>
    {
    }
}
