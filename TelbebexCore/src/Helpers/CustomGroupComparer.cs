/*
 * Orders group view models for sorting. The non-generic IComparer and the generic IComparer both
 * delegate to GroupComparer.Compare, so each gets the same order: groups with GroupBaseId 2 go
 * first, and the rest are ordered by name.
 */
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels;
using System.Collections;
using System.Collections.Generic;

namespace Telbebex.Core.Helpers
{
	public class CustomGroupComparer<TGroup>: IComparer
		where TGroup : class, IGroupBase
	{
		/// <summary>
		/// Anything that is not a GroupViewModel of TGroup becomes null through the cast, and so
		/// compares as equal to everything.
		/// </summary>
		public int Compare(object x, object y)
		{
			GroupViewModel<TGroup> A = x as GroupViewModel<TGroup>;
			GroupViewModel<TGroup> B = y as GroupViewModel<TGroup>;

			return GroupComparer.Compare(A, B);
		}
	}

	public static class GroupComparer
	{
		public static int Compare<TGroup>(GroupViewModel<TGroup> firstGroup, GroupViewModel<TGroup> secondGroup)
			where TGroup : class, IGroupBase
		{
			// A null on either side returns 0, so null entries keep no defined position instead of
			// throwing.
			if (firstGroup == null || secondGroup == null)
				return 0;
			else
			{
				// GroupBaseId 2 marks a group created in the view; it is sorted ahead of the
				// others.
				if (firstGroup.Group.GroupBaseId == 2) //новата група е създадена във view-то
					return secondGroup.Group.GroupBaseId == 2 ? 0 : -1;
				else if (secondGroup.Group.GroupBaseId == 2)
					return 1;
				else
					return string.Compare(firstGroup.Name, secondGroup.Name);
			}
		}
	}

	public class CustomCheckableGroupComparer<TGroup> : CustomGroupComparer<TGroup>, IComparer<GroupViewModel<TGroup>>
		where TGroup : class, IGroupBase
	{
		public int Compare(GroupViewModel<TGroup> x, GroupViewModel<TGroup> y)
		{
			// Same ordering as the IComparer overload, so typed and untyped sorts agree.
			return GroupComparer.Compare(x, y);
		}
	}
}
