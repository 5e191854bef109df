/*
 * Presentation event for an ActivePelneLia change, carrying an untyped object payload.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class ActivePelneLiaChangedEvent : CompositePresentationEvent<object>
	{ }
}
