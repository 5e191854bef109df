namespace Telbebex.Core.Interfaces.Model
{
  using System.Collections.Generic;

  /// <summary>
  /// Interface that contains basic group properties.
  /// </summary>
  public interface IGroupBase
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        IGroupBase Parent
        {
            // Parent and Subgroups describe the same tree. Changing one without the other leaves
            // the tree inconsistent. A null Parent marks a root group.
            get;
            set;
        }

        /// <summary>
        /// Gets the subgroups.
        /// </summary>
        /// <value>
        /// The subgroups.
        /// </value>
        ICollection<IGroupBase> Subgroups
        {
            get;
        }

        /// <summary>
        /// Gets the group identifier.
        /// </summary>
        /// <value>
        /// The group identifier.
        /// </value>
        int GroupBaseId
        {
            // Get-only generic id, so the tree code can compare groups of any entity type.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether group is directly inheritable or should it use context inheritor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is directly inheritable; otherwise, <c>false</c>.
        /// </value>
        bool IsDirectlyInheritable
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        bool IsReadOnly
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is draggable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is draggable; otherwise, <c>false</c>.
        /// </value>
        bool IsDraggable
        {
            get;
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        int Level
        {
            // Level is depth in the tree and is settable. It must be updated when Parent changes,
            // because the interface does not derive it.
            get;
            set;
        }
    }
}
