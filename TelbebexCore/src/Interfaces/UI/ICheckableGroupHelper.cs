namespace Telbebex.Core.Interfaces.UI
{
    using DatabaseServices;
    using Model;
    using ViewModels;
    using ViewModels.Shared;

    /// <summary>
    /// ICheckableGroupHelper Interface.
    /// </summary>
    /// <typeparam name="TGroup">The type of the group.</typeparam>
    public interface ICheckableGroupHelper<TGroup>
        where TGroup : class, IGroupBase
    {
        /// <summary>
        /// Sets the is changed.
        /// </summary>
        void SetIsChanged();

        /// <summary>
        /// Determines whether the specified group is checked.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>The value.</returns>
        bool GetIsChecked(GroupViewModel<TGroup> group);

        /// <summary>
        /// Determines whether the specified group is primary.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>The value.</returns>
        bool GetIsPrimary(GroupViewModel<TGroup> group);

        /// <summary>
        /// Saves the specified group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="databaseService">The database service.</param>
        void Save(CheckableGroupWrapperViewModel<TGroup> group, IDataModelService databaseService);

        /// <summary>
        /// Primaries the group changed.
        /// </summary>
        /// <param name="primaryGroup">The primary group.</param>
        void PrimaryGroupChanged(GroupViewModel<TGroup> primaryGroup);
    }
}
