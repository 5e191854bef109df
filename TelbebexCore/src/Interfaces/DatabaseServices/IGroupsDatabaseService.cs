namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  /// <summary>
  /// Groups database service.
  /// </summary>
  /// <typeparam name="TGroup">The type of the group.</typeparam>
  public interface IGroupsDatabaseService<TGroup> : IDataModelService
    where TGroup : IGroupBase
    {
        /// <summary>
        /// Gets a value indicating whether group is directly inheritable or should it use context inheritor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is directly inheritable; otherwise, <c>false</c>.
        /// </value>
        bool IsDirectlyInheritable
        {
            // This is a service-level flag with the same meaning as
            // IGroupBase.IsDirectlyInheritable. When it is false, inheritance goes through a
            // context inheritor instead of the group itself.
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
            // This is the service-level counterpart of IGroupBase.IsReadOnly. Code that edits
            // groups through this service should check it before calling AddGroup or DeleteGroup.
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
            // This is the service-level counterpart of IGroupBase.IsDraggable. It decides whether
            // the group tree of this service accepts drag-and-drop moves.
            get;
        }

        /// <summary>
        /// Creates new group.
        /// </summary>
        /// <returns>Created group.</returns>
        TGroup CreateGroup();

        /// <summary>
        /// Adds the group to database.
        /// </summary>
        /// <param name="group">The group.</param>
        void AddGroup(TGroup group);

        /// <summary>
        /// Deletes the group from database.
        /// </summary>
        /// <param name="group">The group.</param>
        void DeleteGroup(TGroup group);

        /// <summary>
        /// Gets the root group.
        /// </summary>
        /// <returns>Root group.</returns>
        TGroup GetRootGroup();

        /// <summary>
        /// Gets all groups.
        /// </summary>
        /// <returns>
        /// The list with all groups.
        /// </returns>
        IEnumerable<TGroup> GetAllGroups();

        /// <summary>
        /// Gets all groups asynchronously.
        /// </summary>
        /// <returns>The list of all groups.</returns>
        Task<IEnumerable<TGroup>> GetAllGroupsAsync();

        /// <summary>
        /// Determines whether the specified first group is equal.
        /// </summary>
        /// <param name="firstGroup">The first group.</param>
        /// <param name="secondGroup">The second group.</param>
        /// <returns>
        /// <c>True</c> if the specified groups are equal; otherwise, <c>False</c>.
        /// </returns>
        bool AreEqual(TGroup firstGroup, TGroup secondGroup);

        /// <summary>
        /// Gets the context group.
        /// </summary>
        /// <param name="group">Single entity.</param>
        /// <returns>Context group.</returns>
        TGroup GetContextGroup(TGroup group);
    }
}
