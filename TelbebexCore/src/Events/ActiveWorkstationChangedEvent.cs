/*
 * Presentation event for an active workstation change, carrying an untyped object payload.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class ActiveWorkstationChangedEvent : CompositePresentationEvent<object>
	{ }
}
