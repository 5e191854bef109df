/*
 * Generic presentation event for group changes, typed per group model. Its arguments carry the
 * change kind and two group view models, Group and Payload, of the same TGroup type, so each group
 * kind gets its own event type.
 */
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels;
using Telbebex.Prism.Events;

namespace Telbebex.Core.Events
{
	public class GroupChangedEvent<TGroup> : CompositePresentationEvent<GroupChangedEventArgs<TGroup>>
	where TGroup : class, IGroupBase
	{ }

	public class GroupChangedEventArgs<TGroup>
	where TGroup : class, IGroupBase
	{
		public GroupViewModel<TGroup> Group { get; set; }

		public GroupChangeType ChangeType { get; set; }

		public GroupViewModel<TGroup> Payload { get; set; }
	}
}
