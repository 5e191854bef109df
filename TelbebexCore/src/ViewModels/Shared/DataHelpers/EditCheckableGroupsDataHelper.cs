using System.Collections.Generic;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;
using Unity;

namespace Telbebex.Core.ViewModels.Shared.DataHelpers
{
    /// <summary>
    /// Represents information of base view model instances that each contains
    /// checkable groups sufficient for later restored.
    /// </summary>
    /// <typeparam name="TGroup">The type of the entity for which the checkable groups are associated</typeparam>
    public class EditCheckableGroupsDataHelper<TGroup> where TGroup : class, IGroupBase
    {
        /// <summary>
        /// Used to store the selected groups before changes.
        /// </summary>
        private List<GroupViewModel<TGroup>> groups = new List<GroupViewModel<TGroup>>();
        /// <summary>
        /// Filled by Remember together with the groups list; ReloadData passes it to every wrapper,
        /// so each wrapper decides for itself whether it holds the primary group.
        /// </summary>
        private GroupViewModel<TGroup> primaryGroup;

        /// <summary>
        /// Gets the information about the checked state for the groups and the primary group.
        /// </summary>
        /// <param name="viewModel">The view model instance containing the selected groups</param>
        public void Remember(EditCheckableGroupsBaseViewModel<TGroup> viewModel)
        {
            // The list is cleared first so that a second Remember replaces the earlier snapshot
            // instead of adding to it.
            groups.Clear();
            foreach (var wrapperViewModel in viewModel.Groups)
            {
                // Each wrapper adds its own checked groups to the shared list, so after the loop
                // the list holds the checked groups of every wrapper in the view model.
                wrapperViewModel.FillCheckedGroups(groups);
            }
            primaryGroup = viewModel.GetPrimaryGroup();
        }

        /// <summary>
        /// Restores the state of groups to those saved on <see cref="Remember"/>.
        /// </summary>
        /// <param name="viewModel">The view model instance whose select groups state should be restored</param>
        public void ReloadData(EditCheckableGroupsBaseViewModel<TGroup> viewModel)
        {
            foreach (var wrapperViewModel in viewModel.Groups)
            {
                // Only the groups from the last Remember are restored; if Remember was never
                // called the list is empty.
                wrapperViewModel.SetCheckedGroupsAndExpandParents(groups);
                // primaryGroup may be null when the view model had no primary group at Remember
                // time.
                wrapperViewModel.SetIsPrimary(primaryGroup);
            }
        }
    }
}
