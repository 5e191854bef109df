/*
 * Kinds of group change: the item changed or was deleted, or a subitem was added or removed.
 */
namespace Telbebex.Core.Events
{
    public enum GroupChangeType
    {
        ItemChanged,
        ItemDeleted,
        SubitemAdded,
        SubitemRemoved
    }
}
