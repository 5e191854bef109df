/*
 * Presentation event for changed role permissions, whose payload is the affected IUserRole.
 */
using Telbebex.Core.Interfaces.Model;
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class UserRolePermissionsChangedEvent : CompositePresentationEvent<IUserRole>
	{ }
}
