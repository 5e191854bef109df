/*
 * Presentation event for active user info, whose payload is a UserInfo holding only a name.
 */
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class ActiveUserInfoChangedEvent : CompositePresentationEvent<UserInfo>
	{ }

	public class UserInfo
	{
		public string Name { get; set; }
	}
}
