/*
 * Cancelable selection-change arguments listing the items added and removed.
 */
using System.Collections;
using System.ComponentModel;

namespace Telbebex.Core.Helpers
{
	public class SelectionEventArgs : CancelEventArgs
	{
		public IList AddedItems { get; set; }

		public IList RemovedItems { get; set; }
	}
}
