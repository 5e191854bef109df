namespace Telbebex.Core.Interfaces.UI
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for tree view item.
    /// </summary>
    public interface ITreeViewItem
    {
        /// <summary>
        /// Gets or sets the group name.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        ITreeViewItem Parent { get; set; }

        /// <summary>
        /// Gets the subgroups.
        /// </summary>
        /// <value>
        /// The subgroups.
        /// </value>
        IList<ITreeViewItem> Subgroups { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is directly inheritable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is directly inheritable; otherwise, <c>false</c>.
        /// </value>
        bool IsDirectlyInheritable { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ITreeViewItem"/> is
        /// draggable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if draggable; otherwise, <c>false</c>.
        /// </value>
        bool IsDraggable { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is root.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is root; otherwise, <c>false</c>.
        /// </value>
        bool IsRoot { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        bool IsExpanded { get; set; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        int Index { get; }
    }
}
