/*
 * Presentation event for the end of a partner save, with an untyped object payload.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class EndSavePartnerChangedEvent: CompositePresentationEvent<object>
	{ }
}
