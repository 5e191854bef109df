/*
 * Presentation event for a TV system change, carrying an untyped object payload.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class TVSystemChangedEvent: CompositePresentationEvent<object>
	{ }
}
