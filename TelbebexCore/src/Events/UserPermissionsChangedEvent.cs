/*
 * Presentation event for changed user permissions, whose payload is the affected IUser.
 */
using Telbebex.Core.Interfaces.Model;
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class UserPermissionsChangedEvent : CompositePresentationEvent<IUser>
	{ }
}
