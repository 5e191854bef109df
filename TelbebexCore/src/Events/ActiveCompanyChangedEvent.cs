/*
 * Presentation event for an active company change, carrying an untyped object payload.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class ActiveCompanyChangedEvent : CompositePresentationEvent<object>
	{ }
}
