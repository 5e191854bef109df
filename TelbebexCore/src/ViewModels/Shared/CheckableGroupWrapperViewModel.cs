namespace Telbebex.Core.ViewModels.Shared
{
    using System.Collections.Generic;

    using Telbebex.Core.Interfaces.DatabaseServices;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Interfaces.UI;
    using Telbebex.Prism.Commands;

    /// <summary>
    /// Represents class for the groups wrapper that has 
    /// the ability to be checked or primary.
    /// </summary>
    /// <typeparam name="TGroup">The primitive type of the entity collection .</typeparam>
    public class CheckableGroupWrapperViewModel<TGroup> : GroupWrapperViewModel<TGroup>
        where TGroup : class, IGroupBase
    {
        private bool? isChecked;
        private bool? isPrimary;
        private bool isPrimaryInit;
        private ICheckableGroupHelper<TGroup> helper;
        private DelegateCommand<object> choosePrimaryGroupCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckableGroupWrapperViewModel{TGroup}"/> class.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="helper">The helper.</param>
        public CheckableGroupWrapperViewModel(
            GroupViewModel<TGroup> group,
            GroupWrapperViewModel<TGroup> parent,
            ICheckableGroupHelper<TGroup> helper)
            : base(group, parent)
        {
            // The checked state is read once, at construction, from the helper; later changes to
            // the source do not update it.
            this.isChecked = helper.GetIsChecked(group);
            this.helper = helper;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group is checked.
        /// </summary>
        public bool? IsChecked
        {
            get => this.isChecked;

            set
            {
                if (this.isChecked == value)
                {
                    return;
                }

                this.isChecked = value;
                // Unchecking also clears the primary flag, so only a checked group can stay
                // primary; null, the indeterminate state, leaves it as it is.
                this.OnPropertyChanged(nameof(this.IsChecked), true);

                if (this.isChecked.HasValue && !this.isChecked.Value)
                {
                    this.IsPrimary = false;
                }

                this.helper.SetIsChanged();
                // The primary-group command is enabled only while the group is checked, so its
                // enabled state is re-evaluated after every change.
                this.ChoosePrimaryGroupCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the group is primary.
        /// </summary>
        public bool IsPrimary
        {
            get
            {
                // The helper is asked only once; after that the stored value is used, and a null
                // answer reads as false.
                if (!this.isPrimaryInit && !this.isPrimary.HasValue)
                {
                    this.isPrimary = this.helper.GetIsPrimary(this.Group);
                    this.isPrimaryInit = true;
                }

                if (!this.isPrimary.HasValue)
                {
                    return false;
                }

                return this.isPrimary.Value;
            }

            set
            {
                if (this.isPrimary == value)
                {
                    return;
                }

                // Each real change marks the owning editor as changed, so SaveChanges will not
                // skip it.
                this.isPrimary = value;
                this.OnPropertyChanged(nameof(this.IsPrimary), true);
                this.helper.SetIsChanged();
            }
        }

        /// <summary>
        /// Gets the choose primary group command.
        /// </summary>
        public DelegateCommand<object> ChoosePrimaryGroupCommand
        {
            get
            {
                if (this.choosePrimaryGroupCommand == null)
                {
                    this.choosePrimaryGroupCommand = new DelegateCommand<object>(this.ChoosePrimaryGroup, this.CanChoosePrimaryGroup);
                }

                return this.choosePrimaryGroupCommand;
            }
        }

        /// <summary>
        /// Creates group wrapper view model.
        /// </summary>
        /// <param name="child">The group.</param>
        /// <returns>New instance of <see cref="CheckableGroupWrapperViewModel{TGroup}"/>.</returns>
        protected override GroupWrapperViewModel<TGroup> CreateGroupWrapperViewModel(GroupViewModel<TGroup> child)
        {
            return new CheckableGroupWrapperViewModel<TGroup>(child, this, this.helper);
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <param name="databaseService">The database service.</param>
        public void Save(IDataModelService databaseService)
        {
            // Saves this node first and then its children depth first; every child is cast, so all
            // subgroups must be checkable wrappers.
            this.helper.Save(this, databaseService);
            foreach (var item in this.Subgroups)
            {
                ((CheckableGroupWrapperViewModel<TGroup>)item).Save(databaseService);
            }
        }

        /// <summary>
        /// Fills the checked groups.
        /// </summary>
        /// <param name="checkedGroups">The checked groups.</param>
        public void FillCheckedGroups(ICollection<GroupViewModel<TGroup>> checkedGroups)
        {
            // Only a true value counts as checked; null and false are treated the same way.
            if (this.IsChecked.HasValue && this.IsChecked.Value)
            {
                checkedGroups.Add(this.Group);
            }

            foreach (var item in this.Subgroups)
            {
                ((CheckableGroupWrapperViewModel<TGroup>)item).FillCheckedGroups(checkedGroups);
            }
        }

        /// <summary>
        /// Sets an expands the checked groups.
        /// </summary>
        /// <param name="checkedGroups">The checked groups.</param>
        /// <returns>Value indicates if the groups is expanded.</returns>
        public bool SetCheckedGroupsAndExpandParents(ICollection<GroupViewModel<TGroup>> checkedGroups)
        {
            bool isExpand = false;

            if (checkedGroups.Contains(this.Group))
            {
                // Writes the field directly, so the helper is not marked changed and the primary
                // flag is kept; notification is raised only when the group becomes checked.
                this.isChecked = true;
                this.OnPropertyChanged(nameof(this.IsChecked));
                isExpand = true;
            }
            else
            {
                this.isChecked = false;
            }

            foreach (var item in this.Subgroups)
            {
                if (((CheckableGroupWrapperViewModel<TGroup>)item).SetCheckedGroupsAndExpandParents(checkedGroups))
                {
                    isExpand = true;
                }
            }

            // A node stays expanded only if it or one of its descendants is checked, which opens
            // the path down to each checked group.
            this.IsExpanded = isExpand;
            return isExpand;
        }

        /// <summary>
        /// Determines whether any of group is checked.
        /// </summary>
        /// <returns><b>True</b> if one of the group is cheked, otherwise - <b>false</b>.</returns>
        public bool IsAnyChecked()
        {
            if (this.IsChecked.HasValue && this.IsChecked.Value)
            {
                return true;
            }

            foreach (var item in this.Subgroups)
            {
                if (((CheckableGroupWrapperViewModel<TGroup>)item).IsAnyChecked())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if any of the group is primary.
        /// </summary>
        /// <returns><b>True</b> if one of the group is primary, otherwise - <b>false</b>.</returns>
        public bool IsAnyPrimary()
        {
            // A group counts as primary here only when it is also checked; HasPrimaryGroup and
            // GetPrimaryGroup ignore the checked state.
            if (this.IsPrimary)
            {
                if (this.IsChecked.HasValue && this.IsChecked.Value)
                {
                    return true;
                }
            }

            foreach (var item in this.Subgroups)
            {
                if (((CheckableGroupWrapperViewModel<TGroup>)item).IsAnyPrimary())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the first checked group.
        /// </summary>
        /// <returns>The first checked group or <b>null</b>.</returns>
        public GroupViewModel<TGroup> FirstCheckedGroup()
        {
            if (this.IsChecked.HasValue && this.IsChecked.Value)
            {
                return this.Group;
            }

            foreach (var item in this.Subgroups)
            {
                var checkedGroup = ((CheckableGroupWrapperViewModel<TGroup>)item).FirstCheckedGroup();
                if (checkedGroup != null)
                {
                    return checkedGroup;
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified group is checked.
        /// </summary>
        /// <param name="group">The group to check.</param>
        /// <returns>
        ///   <c>true</c> if the specified group is checked; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCheckedGroup(GroupViewModel<TGroup> group)
        {
            if (this.Group == group)
            {
                if (this.IsChecked.HasValue && this.IsChecked.Value)
                {
                    return true;
                }
            }

            foreach (var item in this.Subgroups)
            {
                if (((CheckableGroupWrapperViewModel<TGroup>)item).IsCheckedGroup(group))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the IsCheck property.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="isCheckedValue">The group to set thick value.</param>
        /// <returns>Value indicating if the groups was founded.</returns>
        public bool SetIsChecked(GroupViewModel<TGroup> group, bool isCheckedValue)
        {
            // Stops at the first match, going through the setter so the change notification and
            // primary clearing still run.
            if (this.Group == group)
            {
                this.IsChecked = isCheckedValue;
                return true;
            }

            foreach (var item in this.Subgroups)
            {
                if (((CheckableGroupWrapperViewModel<TGroup>)item).SetIsChecked(group, isCheckedValue))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets IsPimary property.
        /// </summary>
        /// <param name="group">The group.</param>
        public void SetIsPrimary(GroupViewModel<TGroup> group)
        {
            // Writes the field directly, without marking the editor changed, so at most the given
            // group is left primary in this subtree.
            if (this.Group == group)
            {
                this.isPrimary = true;
                this.OnPropertyChanged(nameof(this.IsPrimary));
            }
            else if (this.IsPrimary)
            {
                this.isPrimary = false;
                this.OnPropertyChanged(nameof(this.IsPrimary));
            }

            foreach (var item in this.Subgroups)
            {
                ((CheckableGroupWrapperViewModel<TGroup>)item).SetIsPrimary(group);
            }
        }

        /// <summary>
        /// Sets the value of IsPrimary property
        /// to the all groups.
        /// </summary>
        /// <param name="isPrimaryValue">The value to set.</param>
        /// <param name="primaryGroup">The group.</param>
        public void SetAllArePrimary(bool isPrimaryValue, GroupViewModel<TGroup> primaryGroup)
        {
            // The given group keeps its current value while all other groups get the new value
            // through the setter.
            if (this.Group != primaryGroup)
            {
                this.IsPrimary = isPrimaryValue;
            }

            foreach (var item in this.Subgroups)
            {
                ((CheckableGroupWrapperViewModel<TGroup>)item).SetAllArePrimary(isPrimaryValue, primaryGroup);
            }
        }

        private bool CanChoosePrimaryGroup(object arg)
        {
            if (!this.IsChecked.HasValue)
            {
                return false;
            }

            return this.IsChecked.Value;
        }

        private void ChoosePrimaryGroup(object obj)
        {
            // Sets this group primary first, then has the helper clear every other group, leaving
            // exactly one primary group.
            this.IsPrimary = true;
            this.helper.PrimaryGroupChanged(this.Group);
        }

        /// <summary>
        /// Determines if any group has primary group.
        /// </summary>
        /// <returns><b>True</b> if any group has primary group, otherwise  <b>false</b>.</returns>
        public bool HasPrimaryGroup()
        {
            if (this.IsPrimary)
            {
                return true;
            }

            foreach (var item in this.Subgroups)
            {
                if (((CheckableGroupWrapperViewModel<TGroup>)item).HasPrimaryGroup())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unchecks the group except primary.,
        /// </summary>
        public void UncheckGroupExceptPrimary()
        {
            // Groups that are primary stay checked; all the others are unchecked through the
            // setter.
            if (!this.IsPrimary)
            {
                this.IsChecked = false;
            }

            foreach (var item in this.Subgroups)
            {
                ((CheckableGroupWrapperViewModel<TGroup>)item).UncheckGroupExceptPrimary();
            }
        }

        /// <summary>
        /// Gets the primary group.
        /// </summary>
        /// <returns>The primary group or <b>null</b>.</returns>
        public GroupViewModel<TGroup> GetPrimaryGroup()
        {
            if (this.IsPrimary)
            {
                return this.Group;
            }

            foreach (var item in this.Subgroups)
            {
                var primaryGroup = ((CheckableGroupWrapperViewModel<TGroup>)item).GetPrimaryGroup();
                if (primaryGroup != null)
                {
                    return primaryGroup;
                }
            }

            return null;
        }
    }
}
