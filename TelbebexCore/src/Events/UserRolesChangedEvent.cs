/*
 * Presentation event for changed user roles, carrying an untyped object payload.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class UserRolesChangedEvent: CompositePresentationEvent<object>
	{ }
}
