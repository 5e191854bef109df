using System;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Prism.Events;

namespace Telbebex.Hotel.Core.Events
{
    /// <summary>
    /// Published when an operation has been saved; the payload is the operation and the item it is
    /// on, so the occupancy plan can redraw it.
    /// </summary>
    public class OperationSavedEvent : CompositePresentationEvent<Tuple<IOperation, IOperationItem>>
    {
    }
}
