namespace Telbebex.Core.ViewModels.Shared
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Telbebex.Core.Common;
    using Telbebex.Core.Events;
    using Telbebex.Core.Helpers;
    using Telbebex.Core.Infrastructure;
    using Telbebex.Core.Interfaces.DatabaseServices;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Interfaces.UI;
    using Telbebex.Core.Validation;
    using Telbebex.Prism.Events;
    using Unity;

    /// <summary>
    /// Represents the base class for editing checkable group data context.
    /// </summary>
    /// <typeparam name="TGroup">The type of the group.</typeparam>
    public abstract class EditCheckableGroupsBaseViewModel<TGroup> : BaseViewModel, ICheckableGroupHelper<TGroup>
        where TGroup : class, IGroupBase
    {
        private ICollection<TGroup> groupsSource;
        private IGroupsHelper<TGroup> groupsHelper;
        private ObservableCollection<CheckableGroupWrapperViewModel<TGroup>> groups;
        private bool isReload;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditCheckableGroupsBaseViewModel{TGroup}"/> class.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="groupsSource">The collection that contains checkable groups.</param>
        /// <param name="groupsHelper">The groups helper.</param>
        protected EditCheckableGroupsBaseViewModel(
            IUnityContainer container,
            ICollection<TGroup> groupsSource,
            IGroupsHelper<TGroup> groupsHelper)
        {
            this.Container = container;
            this.groupsSource = groupsSource;
            this.groupsHelper = groupsHelper;
        }

        /// <summary>
        /// Gets the groups.
        /// </summary>
        public IEnumerable<CheckableGroupWrapperViewModel<TGroup>> Groups
        {
            get
            {
                if (this.groups == null)
                {
                    this.groups = new ObservableCollection<CheckableGroupWrapperViewModel<TGroup>>(
                        this.groupsHelper.GroupsTreeManager.Groups.Select(gr => this.CreateGroup(gr)));

                    // With no existing groups, the tree manager's selected group becomes checked
                    // and primary by default.
                    if (this.groupsSource == null || this.groupsSource.Count == 0)
                    {
                        foreach (var item in this.groups)
                        {
                            item.SetCheckedGroupsAndExpandParents(
                                new List<GroupViewModel<TGroup>> { this.groupsHelper.GroupsTreeManager.SelectedGroup });
                            item.SetIsPrimary(this.groupsHelper.GroupsTreeManager.SelectedGroup);
                        }
                    }
                }

                // A fresh, sorted, filtered query is returned on every read; callers get a new
                // enumeration each time, not the stored collection.
                var comparer = new CustomCheckableGroupComparer<TGroup>();

                return this.groups
                    .Where(sh => !sh.IsDeleted)
                    .OrderBy(gr => gr.Group, comparer);
            }
        }

        /// <summary>
        /// Gets the database service that is used to manipulate with groups data.
        /// </summary>
        protected abstract IGroupsDatabaseService<TGroup> GroupsDbService { get; }

        /// <summary>
        /// Creates the checkable group wrapper.
        /// </summary>
        /// <param name="baseGroup">The base group.</param>
        /// <returns>The checkable group wrapper.</returns>
        protected virtual CheckableGroupWrapperViewModel<TGroup> CreateGroup(GroupViewModel<TGroup> baseGroup)
        {
            return new CheckableGroupWrapperViewModel<TGroup>(baseGroup, null, this);
        }

        /// <summary>
        /// Gets the validation text that indicates 0 group were selected.
        /// </summary>
        /// <returns>The validation text.</returns>
        protected abstract string GetZeroGroupsValidationText();

        /// <summary>
        /// Gets the value indicating whether the current entity group contains the specified group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>True if the current group contains the specified group; otherwise - false.</returns>
        public bool GetIsChecked(GroupViewModel<TGroup> group)
        {
            // During a reload the source is ignored, so the checked state comes only from the
            // groups collected before the reload.
            return this.groupsSource != null &&
                    !this.isReload &&
                    this.groupsSource.Any(gr => this.GroupsDbService.AreEqual(group.Group, gr));
        }

        /// <summary>
        /// Sets the value to the IsChanged propety.
        /// </summary>
        public void SetIsChanged()
        {
            this.IsChanged = true;
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <param name="sourceCollection">the target collection.</param>
        /// <param name="dbService">the database context.</param>
        public void SaveChanges(ICollection<TGroup> sourceCollection, IDataModelService dbService)
        {
            // An unchanged editor is skipped only when the target already holds groups; an empty
            // target is always filled.
            if (!this.IsChanged && sourceCollection.Count != 0)
            {
                return;
            }

            // The target collection replaces the source, so Save adds to and removes from the
            // caller's collection.
            this.groupsSource = sourceCollection;
            foreach (var group in this.Groups)
            {
                group.Save(dbService);
            }
        }

        /// <summary>
        /// Saves the group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="databaseService">The database service.</param>
        public virtual void Save(CheckableGroupWrapperViewModel<TGroup> group, IDataModelService databaseService)
        {
            // A null (indeterminate) state is neither added nor removed.
            if (!group.IsChecked.HasValue)
            {
                return;
            }

            if (!group.IsChecked.Value)
            {
                // New groups were never in the source, so there is nothing to remove; matching is
                // by GroupBaseId.
                if (!group.Group.IsNew)
                {
                    var removedGroup = this.groupsSource.FirstOrDefault(gr => gr.GroupBaseId == group.Group.Group.GroupBaseId);
                    if (removedGroup != null)
                    {
                        this.groupsSource.Remove(removedGroup);
                    }
                }
            }
            else
            {
                // Assumes the passed service implements the groups database service; otherwise
                // this line throws a null reference.
                var contextGroup = (databaseService as IGroupsDatabaseService<TGroup>)
                    .GetContextGroup(group.Group.Group);
                if (!this.groupsSource.Contains(contextGroup))
                {
                    this.groupsSource.Add(contextGroup);
                }
            }
        }

        /// <summary>
        /// Begins the groups edit.
        /// </summary>
        public void BeginEdit()
        {
            this.ReloadGroups();
        }

        /// <summary>
        /// Subscribes to the group changed event.
        /// </summary>
        public void SubscribeToGroupChanged()
        {
            if (this.Container.IsRegistered<IEventAggregator>())
            {
                this.Container.Resolve<IEventAggregator>()
                    .GetEvent<GroupChangedEvent<TGroup>>().Subscribe(this.OnGroupsChanged);
            }
        }

        /// <summary>
        /// Unsubscribes to the group changed event.
        /// </summary>
        public void UnsubscribeToGroupChanged()
        {
            if (this.Container.IsRegistered<IEventAggregator>())
            {
                this.Container.Resolve<IEventAggregator>()
                    .GetEvent<GroupChangedEvent<TGroup>>().Unsubscribe(this.OnGroupsChanged);
            }
        }

        /// <summary>
        /// Reloads the groups.
        /// </summary>
        public void ReloadGroups()
        {
            var selectedGroups = new List<GroupViewModel<TGroup>>();

            // The checked groups are gathered from the old wrappers before the field is cleared
            // and the wrappers are rebuilt.
            foreach (var group in this.Groups)
            {
                group.FillCheckedGroups(selectedGroups);
            }

            this.groups = null;

            // The flag makes GetIsChecked return false while rebuilding; finally resets it even if
            // restoring the checks throws.
            this.isReload = true;
            try
            {
                foreach (var group in this.Groups)
                {
                    group.SetCheckedGroupsAndExpandParents(selectedGroups);
                }
            }
            finally
            {
                this.isReload = false;
            }

            this.OnPropertyChanged(nameof(this.Groups));
        }

        /// <summary>
        /// Performs the client validation.
        /// </summary>
        /// <returns>The validation results.</returns>
        public virtual List<ValidationResult> Validate()
        {
            var result = new List<ValidationResult>();
            // Validation fails when no group anywhere in the tree is checked, and it also fails
            // for an empty group list.
            if (this.Groups.All(gr => !gr.IsAnyChecked()))
            {
                result.Add(new ValidationResult(ErrorLevel.Critical, this.GetZeroGroupsValidationText(), null, null));
            }

            return result;
        }

        /// <summary>
        /// Sets the IsChecked to the specified group.
        /// </summary>
        /// <param name="group">the group.</param>
        /// <param name="isCheckedValue">The value to set.</param>
        public void SetIsChecked(GroupViewModel<TGroup> group, bool isCheckedValue)
        {
            foreach (var item in this.Groups)
            {
                if (item.SetIsChecked(group, isCheckedValue))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Uchecks all the specified and checked group and makes always the specified group as primary.
        /// </summary>
        /// <param name="primaryGroup">The primary group.</param>
        public void PrimaryGroupChanged(GroupViewModel<TGroup> primaryGroup)
        {
            foreach (var group in this.Groups)
            {
                group.SetAllArePrimary(false, primaryGroup);
            }
        }

        /// <summary>
        /// Gets the is primary property of group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>The value of IsPrimary property.</returns>
        public virtual bool GetIsPrimary(GroupViewModel<TGroup> group)
        {
            // By default no group starts primary; subclasses supply the stored primary group.
            return false;
        }

        /// <summary>
        /// Makes the specified group as primary if any of groups in not primary.
        /// </summary>
        /// <param name="primaryGroup">The primary group</param>
        public void TrySetPrimaryGroup(GroupViewModel<TGroup> primaryGroup)
        {
            bool isPrimarySelected = false;
            foreach (var group in this.Groups)
            {
                // Stops at the first root whose subtree has a primary group; this check ignores
                // whether that group is checked.
                isPrimarySelected = group.HasPrimaryGroup();
                if (isPrimarySelected)
                {
                    break;
                }
            }

            if (!isPrimarySelected)
            {
                foreach (var group in this.Groups)
                {
                    group.SetIsPrimary(primaryGroup);
                }
            }
        }

        /// <summary>
        /// Makes the specified group as primary.
        /// </summary>
        /// <param name="primaryGroup">The primaryGroup.</param>
        public void SetIsPrimary(GroupViewModel<TGroup> primaryGroup)
        {
            foreach (var group in this.Groups)
            {
                group.SetIsPrimary(primaryGroup);
            }
        }

        /// <summary>
        /// Informs the specified group is exists.
        /// </summary>
        /// <param name="searchedGroup">The specified group.</param>
        /// <returns><b>True</b> if the specified group is exists, otherwise <b>false</b>.</returns>
        public bool ContainsGroup(GroupViewModel<TGroup> searchedGroup)
        {
            bool isSearchedGroupExists = false;
            foreach (var group in this.Groups)
            {
                // Finds only checked matches; an unchecked group that exists in the tree still
                // returns false.
                isSearchedGroupExists = group.IsCheckedGroup(searchedGroup);
                if (isSearchedGroupExists)
                {
                    break;
                }
            }

            return isSearchedGroupExists;
        }

        /// <summary>
        /// Unchecks all null and checked groups.
        /// </summary>
        public void UncheckGroupsExceptPrimary()
        {
            foreach (var group in this.Groups)
            {
                group.UncheckGroupExceptPrimary();
            }
        }

        /// <summary>
        /// Gets the primary group.
        /// </summary>
        /// <returns>The first found primary group.</returns>
        public GroupViewModel<TGroup> GetPrimaryGroup()
        {
            foreach (var group in this.Groups)
            {
                var primaryGroup = group.GetPrimaryGroup();
                if (primaryGroup != null)
                {
                    return primaryGroup;
                }
            }

            return null;
        }

        /// <summary>
        /// Invoked when groups changed event occurred,
        /// reloads them.
        /// </summary>
        /// <param name="obj">Group changed event arguments.</param>
        private void OnGroupsChanged(GroupChangedEventArgs<TGroup> obj)
        {
            this.ReloadGroups();
        }
    }
}
