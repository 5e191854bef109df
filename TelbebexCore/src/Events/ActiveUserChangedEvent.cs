/*
 * Presentation event for an active user change, whose payload is the IUser itself.
 */
using Telbebex.Core.Interfaces.Model;
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class ActiveUserChangedEvent : CompositePresentationEvent<IUser>
	{ }
}
