/*
 * Acts as a tree node over a hierarchical group entity, keeping name, check state, selection,
 * expansion, edit mode and deletion mark in step with the entity and with IGroupsDatabaseService.
 * Children are built lazily through the abstract CreateSubgroup. Adding or removing a child fixes
 * its Parent and publishes a GroupChangedEvent unless UpdatingGroupViewModelInProgress is set.
 * Check state flows down to children, and up once all siblings agree. A node with no entity is new
 * and gets one from SaveGroupToDatabase; deletion is marked by IsDeleted and carried out later by
 * RemoveGroups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Validation;
using Telbebex.Prism.Commands;
using Telbebex.Prism.Events;
using Unity;

namespace Telbebex.Core.ViewModels
{
    public abstract class GroupViewModel<TGroup> : BaseViewModel, ITreeViewItem where TGroup : class, IGroupBase
    {
        #region Fields

        /// <summary>
        /// The wrapped entity. Null marks a node that is not yet saved (IsNew), and
        /// SaveGroupToDatabase fills it in.
        /// </summary>
        private TGroup group;
        /// <summary>
        /// The edited name is held here and copied onto the entity when saved, so a new node can
        /// have a name before any entity exists.
        /// </summary>
        private string name;
        /// <summary>
        /// Backing store for InternalSubgroups. It stays null until first read, so children are
        /// only built when needed.
        /// </summary>
        private ObservableCollection<GroupViewModel<TGroup>> subgroupsViewModels;
        private GroupViewModel<TGroup> parent;
        /// <summary>
        /// Null means an indeterminate state. Only true or false is written to the entity or pushed
        /// down to children.
        /// </summary>
        private bool? isChecked;
        private readonly IGroupsDatabaseService<TGroup> groupsService;
        private bool isSelected;
        private bool isExpanded;
        private readonly bool isReadOnly;
        private bool isInEditMode;
        private DelegateCommand<object> lostFocusCommand;
        private DelegateCommand<object> endEditModeCommand;
        private bool isDeleted;

        #endregion

        #region Properties

        /// <summary>
        /// Supplied by derived classes. Save, RemoveGroups, the search methods and check-state
        /// propagation all walk this collection.
        /// </summary>
        public abstract ICollection<GroupViewModel<TGroup>> Subgroups { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// A new node (group null) takes its flags from the service and its check state from
        /// Parent.IsChecked, so it must be created with a non-null parent. An existing node copies
        /// its name and flags from its entity.
        /// </summary>
        protected GroupViewModel(IUnityContainer container, IGroupsDatabaseService<TGroup> groupsService, TGroup group, bool isChecked, GroupViewModel<TGroup> parent = null)
        {
            Container = container;
            this.groupsService = groupsService;
            this.group = group;
            this.parent = parent;
            this.isChecked = isChecked;

            if (IsNew)
            {
                IsDirectlyInheritable = this.groupsService.IsDirectlyInheritable;
                isReadOnly = this.groupsService.IsReadOnly;
                IsDraggable = this.groupsService.IsDraggable;
                this.isChecked = Parent.IsChecked;
            }
            else
            {
                name = this.group.Name;
                IsDirectlyInheritable = this.group.IsDirectlyInheritable;
                isReadOnly = this.group.IsReadOnly;
                IsDraggable = this.group.IsDraggable;
            }

            isDeleted = false;
        }

        #endregion

        #region ITreeViewItem Properties
        ITreeViewItem ITreeViewItem.Parent
        {
            get => Parent;
            set => Parent = value as GroupViewModel<TGroup>;
        }

        /// <summary>
        /// Builds a new list on each read, so callers get a snapshot rather than the live
        /// collection.
        /// </summary>
        IList<ITreeViewItem> ITreeViewItem.Subgroups => Subgroups.Cast<ITreeViewItem>().ToList();
        #endregion

        #region IsDirectlyInheritable

        public bool IsDirectlyInheritable { get; private set; }

        #endregion

        #region IsReadOnly

        public virtual bool IsReadOnly => isReadOnly;

        #endregion

        #region IsDraggable

        public bool IsDraggable { get; private set; }

        #endregion

        #region IsRoot

        public bool IsRoot => Parent == null;

        #endregion

        #region Group

        public TGroup Group
        {
            get => group;
            set => group = value;
        }

        #endregion

        #region Name

        public string Name
        {
            get => name;
            set
            {
                // Null, empty or unchanged values are dropped, so a name can be changed but never
                // cleared.
                if (value == name || string.IsNullOrEmpty(value))
                {
                    return;
                }

                name = value;
                OnPropertyChanged(nameof(Name), true);

                // Persisted at once. For a new node this creates the entity under Parent.Group and
                // commits through the service, so the parent must already have an entity.
                SaveGroupToDatabase();
                groupsService.SaveChanges();

                // While child view models are being loaded, the change is saved but not announced.
                if (UpdatingGroupViewModelInProgress)
                {
                    return;
                }

                GroupChangedEventArgs<TGroup> payLoad = new GroupChangedEventArgs<TGroup>()
                {
                    Group = this,
                    ChangeType = GroupChangeType.ItemChanged
                };

                Container.Resolve<IEventAggregator>().GetEvent<GroupChangedEvent<TGroup>>().Publish(payLoad);
            }
        }

        #endregion

        #region Parent

        public GroupViewModel<TGroup> Parent
        {
            get => parent;
            set
            {
                if (value == parent)
                {
                    return;
                }

                parent = value;
                OnPropertyChanged(nameof(Parent), true);
            }
        }

        #endregion

        #region Subgroups

        protected IList<GroupViewModel<TGroup>> InternalSubgroups
        {
            get
            {
                // Children are built on first access from the entity's Subgroups; a new node
                // starts empty. The handler is attached before filling so each Add still sets the
                // child's Parent, while the flag set around each Add keeps these loads from
                // publishing SubitemAdded.
                if (subgroupsViewModels == null)
                {
                    subgroupsViewModels = new ObservableCollection<GroupViewModel<TGroup>>();
                    subgroupsViewModels.CollectionChanged += SubGroups_CollectionChanged;

                    if (!IsNew && group.Subgroups != null)
                    {
                        foreach (IGroupBase currSubgroup in group.Subgroups)
                        {
                            UpdatingGroupViewModelInProgress = true;
                            // Each entity child must be a TGroup, since it is cast before being
                            // passed to CreateSubgroup.
                            subgroupsViewModels.Add(CreateSubgroup((TGroup)currSubgroup));
                            UpdatingGroupViewModelInProgress = false;
                        }
                    }
                }

                return subgroupsViewModels;
            }
        }

        #endregion             

        #region UpdatingGroupViewModelInProgress

        /// <summary>
        /// The Name setter and the collection handler skip event publishing while this is true.
        /// </summary>
        public bool UpdatingGroupViewModelInProgress { get; set; }

        #endregion

        #region IsChecked

        public bool? IsChecked
        {
            get => isChecked;
            // A real change first selects the node, then goes through the virtual SetIsChecking,
            // which by default updates both children and parent.
            set
            {
                if (value == isChecked)
                {
                    return;
                }

                IsSelected = true;
                SetIsChecking(value);
            }
        }

        #endregion
             
        #region InheritedReadOnly
        /// <summary>
        /// True when the parent is unchecked or indeterminate. A root never inherits read-only.
        /// </summary>
        public bool InheritedIsReadOnly
        {
            get
            {
                if (Parent != null)
                {
                    return Parent.IsChecked == null || !Parent.IsChecked.Value;
                }

                return false;
            }
        }
              
        #endregion

        #region IsNew

        public bool IsNew => group == null;

        #endregion

        #region GroupsService

        protected IGroupsDatabaseService<TGroup> GroupsService => groupsService;

        #endregion

        #region IsSelected

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        #endregion

        #region IsExpanded

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value)
                {
                    return;
                }

                isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        #endregion

        #region IsInEditMode

        public bool IsInEditMode
        {
            get => isInEditMode;
            set
            {
                // Leaving edit mode is refused while Name is empty, so an unnamed node stays in
                // edit mode.
                if (value == isInEditMode || (!value && string.IsNullOrEmpty(Name)))
                {
                    return;
                }

                isInEditMode = value;
                OnPropertyChanged("IsInEditMode");

                // When editing ends, the parent raises a Subgroups change so views re-read its
                // children.
                if (!isInEditMode && Parent != null)
                {
                    Parent.RefreshGroups();
                }
            }
        }

        #endregion

        #region LostFocusCommand

        /// <summary>
        /// Created once and cached. Both this command and EndEditModeCommand only leave edit mode,
        /// so the empty-name check in IsInEditMode applies to each.
        /// </summary>
        public DelegateCommand<object> LostFocusCommand => lostFocusCommand ?? (lostFocusCommand =
                   new DelegateCommand<object>(arg =>
                   {
                       IsInEditMode = false;
                   }));

        #endregion

        #region EndEditModeCommand

        public DelegateCommand<object> EndEditModeCommand => endEditModeCommand ?? (endEditModeCommand =
                   new DelegateCommand<object>(arg =>
                   {
                       IsInEditMode = false;
                   }));
        #endregion

        #region IsDeleted

        public bool IsDeleted
        {
            get => isDeleted;
            set
            {
                if (isDeleted == value)
                {
                    return;
                }

                SetIsDeleted(value);
            }
        }
        #endregion

        #region Index
        /// <summary>
        /// Reads the entity's id, so it needs a node that has an entity (IsNew false).
        /// </summary>
        public int Index => group.GroupBaseId;

        #endregion

        #region Private Methods

        /// <summary>
        /// Setting true marks every descendant first and then raises the notice. Setting false only
        /// clears this node's own field, leaving subgroups marked and raising no notice.
        /// </summary>
        private void SetIsDeleted(bool isDeletedValue)
        {
            isDeleted = isDeletedValue;

            if (!isDeleted)
            {
                return;
            }

            foreach (var subGroup in Subgroups)
            {
                subGroup.SetIsDeleted(isDeletedValue);
            }

            OnPropertyChanged(nameof(IsDeleted), true);
        }

        /// <summary>
        /// Keeps each child's Parent link in step with the collection and announces additions and
        /// removals, with this node as Group and the child as Payload. Other actions such as
        /// Replace or Reset are not handled.
        /// </summary>
        private void SubGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GroupViewModel<TGroup> currSubGroup in e.NewItems)
                {
                    currSubGroup.Parent = this;

                    if (UpdatingGroupViewModelInProgress)
                    {
                        continue;
                    }

                    GroupChangedEventArgs<TGroup> payLoad = new GroupChangedEventArgs<TGroup>()
                    {
                        Group = this,
                        ChangeType = GroupChangeType.SubitemAdded,
                        Payload = currSubGroup
                    };

                    Container.Resolve<IEventAggregator>().GetEvent<GroupChangedEvent<TGroup>>().Publish(payLoad);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (GroupViewModel<TGroup> currSubGroup in e.OldItems)
                {
                    // The removed child stops listening to its own collection before it is
                    // detached.
                    currSubGroup.ClearData();
                    currSubGroup.Parent = null;

                    if (UpdatingGroupViewModelInProgress)
                    {
                        continue;
                    }

                    GroupChangedEventArgs<TGroup> payLoad = new GroupChangedEventArgs<TGroup>()
                    {
                        Group = this,
                        ChangeType = GroupChangeType.SubitemRemoved,
                        Payload = currSubGroup
                    };

                    Container.Resolve<IEventAggregator>().GetEvent<GroupChangedEvent<TGroup>>().Publish(payLoad);
                }
            }
        }

        /// <summary>
        /// Gives a critical result for a null or empty name. The message comes from the overridable
        /// GetGroupNameIsEmptyText.
        /// </summary>
        private ValidationResult ValidateName()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return new ValidationResult(ErrorLevel.Critical, GetGroupNameIsEmptyText());
            }

            return ValidationResult.NoError;
        }

        protected virtual string GetGroupNameIsEmptyText()
        {
            return Translator.GetString("strGroupNameIsEmpty");
        }

        /// <summary>
        /// Only unhooks the collection handler; the children and the entity are kept. Does nothing
        /// if the children were never built.
        /// </summary>
        internal void ClearData()
        {
            if (subgroupsViewModels != null)
            {
                subgroupsViewModels.CollectionChanged -= SubGroups_CollectionChanged;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Override point for a user-driven check change. The default spreads it both down and up.
        /// </summary>
        public virtual void SetIsChecking(bool? value)
        {
            SetIsChecked(value, true, true);
        }

        /// <summary>
        /// Pushes a definite value down with updateParent false so children do not climb back up,
        /// and climbs with updateChildren false so the parent does not push back down. A parent
        /// only changes when every sibling holds the same value. For example, with children A and B
        /// both false, checking A leaves the parent as it is; checking B too sets the parent to
        /// true, which then repeats the check one level higher.
        /// </summary>
        protected void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            isChecked = value;

            // Only a definite value is written to the entity; null stays in the view model.
            if (value.HasValue)
            {
                SetIsChecked(Group, value.Value);
            }

            if (updateChildren && value.HasValue)
            {
                foreach (var subgroup in Subgroups)
                {
                    subgroup.SetIsChecked(value, true, false);
                }
            }

            if (updateParent && Parent != null && Parent.Subgroups != null)
            {
                if (Parent.Subgroups.All(gr => gr.IsChecked == value))
                {
                    Parent.SetIsChecked(value, false, true);

                    // Siblings refresh IsReadOnly because the parent check state they may depend
                    // on has changed.
                    foreach (var child in Parent.Subgroups)
                    {
                        child.UpdateReadOnly();
                    }
                }
            }

            // Every node touched, including those reached through propagation, raises its own
            // IsChecked and IsReadOnly notices.
            OnPropertyChanged(nameof(IsChecked), true);
            UpdateReadOnly();
        }

        /// <summary>
        /// Raises only a change notice, so bindings re-read the virtual IsReadOnly.
        /// </summary>
        public void UpdateReadOnly()
        {
            OnPropertyChanged(nameof(IsReadOnly));
        }

        protected abstract GroupViewModel<TGroup> CreateSubgroup(TGroup subgroup);

        protected abstract void SetIsChecked(TGroup currGroup, bool value);

        /// <summary>
        /// Saves top-down, so each parent's entity exists before its children create theirs. A
        /// deleted node returns at once, skipping its whole subtree. With isChecklistEnabled, an
        /// indeterminate state is saved as false, since only IsChecked == true counts.
        /// </summary>
        public virtual void Save(TGroup parentGroup, bool isChecklistEnabled)
        {
            if (IsDeleted)
            {
                return;
            }

            TGroup currentGroup = SaveGroupToDatabase();
            currentGroup.Name = Name;

            if (isChecklistEnabled)
            {
                SetIsChecked(currentGroup, IsChecked == true);
            }

            foreach (GroupViewModel<TGroup> subgroup in Subgroups)
            {
                subgroup.Save(currentGroup, isChecklistEnabled);
            }
        }

        /// <summary>
        /// For a new node, this creates the entity via the service, links it both ways with the
        /// parent's entity and stores it in group. That turns IsNew false, so a second call reuses
        /// the entity. It then copies the current name and returns the entity; nothing is committed
        /// here.
        /// </summary>
        public TGroup SaveGroupToDatabase()
        {
            TGroup currentGroup = Group;

            if (IsNew)
            {
                currentGroup = groupsService.CreateGroup();
                Parent.Group.Subgroups.Add(currentGroup);
                currentGroup.Parent = Parent.group;
                group = currentGroup;
                groupsService.AddGroup(currentGroup);
            }

            currentGroup.Name = Name;

            return currentGroup;
        }

        public void RemoveGroups()
        {
            // A node that is marked deleted and has an entity is detached from its parent entity,
            // deleted through the service and removed from the parent's Subgroups. A deleted new
            // node has no entity and is skipped. Each subgroup is then asked to do the same.
            if (IsDeleted && !IsNew)
            {
                Group.Parent.Subgroups.Remove(Group);

                groupsService.DeleteGroup(Group);
                Parent.Subgroups.Remove(this);
            }

            foreach (var subgroup in Subgroups)
            {
                subgroup.RemoveGroups();
            }
        }

        /// <summary>
        /// Returns an empty list when valid; otherwise it holds the single name error.
        /// </summary>
        public List<ValidationResult> Validate()
        {
            List<ValidationResult> errorList = new List<ValidationResult>();
            ValidationResult error = ValidateName();

            if (error.ErrorLevel != ErrorLevel.NoError)
            {
                errorList.Add(error);
            }

            return errorList;
        }

        /// <summary>
        /// Depth-first search that checks this node before its children, using the service's
        /// AreEqual. Returns the first match, or null.
        /// </summary>
        public GroupViewModel<TGroup> FindGroupViewModel(TGroup serchedGroup)
        {
            if (groupsService.AreEqual(serchedGroup, Group))
            {
                return this;
            }

            GroupViewModel<TGroup> result;

            foreach (var subgroup in Subgroups)
            {
                result = subgroup.FindGroupViewModel(serchedGroup);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// True when child is this node or anywhere beneath it, compared with ==.
        /// </summary>
        public bool FindChild(GroupViewModel<TGroup> child)
        {
            if (this == child)
            {
                return true;
            }

            foreach (var subgroup in Subgroups)
            {
                if (subgroup.FindChild(child))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Goes through InternalSubgroups, so the collection handler sets the child's Parent and
        /// publishes SubitemAdded unless UpdatingGroupViewModelInProgress is set.
        /// </summary>
        public void AddSubgroup(GroupViewModel<TGroup> newGroup)
        {
            InternalSubgroups.Add(newGroup);
        }

        /// <summary>
        /// Returns the view-model name, which is null for a new node that has not been named.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Raises only a Subgroups change notice; the collection itself is not rebuilt.
        /// </summary>
        public virtual void RefreshGroups()
        {
            OnPropertyChanged(nameof(Subgroups));
        }

        #endregion
    }
}
