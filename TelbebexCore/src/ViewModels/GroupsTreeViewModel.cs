using System;
using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Helpers;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Validation;
using Telbebex.Prism.Commands;
using Unity;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Groups tree base class.
	/// </summary>
	/// <typeparam name="TGroup">Type of group.</typeparam>
	public abstract class GroupsTreeViewModel<TGroup> : BaseViewModel, IGroupsTreeManager<TGroup>
		where TGroup : class, IGroupBase
	{
		#region Fields.
		/// <summary>
		/// Groups service.
		/// </summary>
		private readonly IGroupsDatabaseService<TGroup> groupsService;

		/// <summary>
		/// Indicates whether is checklist groups service.
		/// </summary>
		private bool isCheckListEnabled;

		private bool disableModifying;

		/// <summary>
		/// Root group for groups tree.
		/// </summary>
		private GroupViewModel<TGroup> rootGroup;

		/// <summary>
		/// Selected group.
		/// </summary>
		private GroupViewModel<TGroup> selectedGroup;

		/// <summary>
		/// Create new group command.
		/// </summary>
		private DelegateCommand<object> createNewGroupCommand;

		/// <summary>
		/// Create new subgroup command.
		/// </summary>
		private DelegateCommand<object> createNewSubgroupCommand;

		/// <summary>
		/// Edit group command.
		/// </summary>
		private DelegateCommand<object> editGroupCommand;

		/// <summary>
		/// Delete group command.
		/// </summary>
		private DelegateCommand<object> deleteGroupCommand;

		/// <summary>
		/// Save command.
		/// </summary>
		private DelegateCommand<object> saveCommand;
		#endregion Fields.

		#region Constructors.
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupsTreeViewModel{TGroup}"/> class.
		/// </summary>
		/// <param name="container">Unity container.</param>
		/// <param name="groupsService">Groups service.</param>
		protected GroupsTreeViewModel(IUnityContainer container, IGroupsDatabaseService<TGroup> groupsService)
		{
			this.Container = container;
			this.groupsService = groupsService;
			// Checklist mode is fixed at construction by the service's runtime type and is passed
			// to every Save of the tree.
			this.isCheckListEnabled = this.groupsService is ICheckableGroupsDatabaseService<TGroup>;
		}
		#endregion Constructors.

		#region Properties.
		/// <summary>
		/// Gets collection of groups from the root.
		/// </summary>
		public ICollection<GroupViewModel<TGroup>> Groups
		{
			get
			{
				return this.RootGroup.Subgroups;
			}
		}

		/// <summary>
		/// Gets or sets selected group.
		/// </summary>
		public GroupViewModel<TGroup> SelectedGroup
		{
			get
			{
				if (this.selectedGroup == null)
				{
					// With nothing selected, the first top-level group is chosen, or the root if
					// the tree is empty. So this getter never returns null once the root exists.
					this.selectedGroup = this.Groups.FirstOrDefault();
					if (this.selectedGroup == null)
					{
						this.selectedGroup = this.RootGroup;
					}
				}

				return this.selectedGroup;
			}

			set
			{
				if (value == this.selectedGroup)
				{
					return;
				}

				this.selectedGroup = value;
				this.OnPropertyChanged("SelectedGroup");

				this.RefreshCommandsCanExecute();
			}
		}

		/// <summary>
		/// shows whether can modify object
		/// </summary>
		public bool DisableModifying
		{
			get
			{
				return this.disableModifying;
			}

			set
			{
				if (this.disableModifying == value)
				{
					return;
				}

				this.disableModifying = value;
				this.OnPropertyChanged("DisableModifying");

				this.RefreshCommandsCanExecute();
			}
		}

		/// <summary>
		/// Shows whether is checklist groups service.
		/// </summary>
		public bool IsChecklistEnabled
		{
			get
			{
				return this.isCheckListEnabled;
			}
		}

		/// <summary>
		/// Gets root group for groups tree.
		/// </summary>
		protected GroupViewModel<TGroup> RootGroup
		{
			get
			{
				if (this.rootGroup == null)
				{
					this.rootGroup = this.CreateGroup(this.groupsService.GetRootGroup(), null);
				}

				return this.rootGroup;
			}
		}

		/// <summary>
		/// Gets groups service.
		/// </summary>
		protected IGroupsDatabaseService<TGroup> GroupsService
		{
			get
			{
				return this.groupsService;
			}
		}

		/// <summary>
		/// Gets create new group command.
		/// </summary>
		public DelegateCommand<object> CreateNewGroupCommand
		{
			get
			{
				if (this.createNewGroupCommand == null)
				{
					this.createNewGroupCommand = new DelegateCommand<object>(this.CreateNewGroup, this.CanCreateGroup);
				}

				return this.createNewGroupCommand;
			}
		}

		/// <summary>
		/// Gets create new subgroup command.
		/// </summary>
		public DelegateCommand<object> CreateNewSubgroupCommand
		{
			get
			{
				if (this.createNewSubgroupCommand == null)
				{
					this.createNewSubgroupCommand = new DelegateCommand<object>(this.CreateNewSubgroup, this.CanCreateSubgroup);
				}

				return this.createNewSubgroupCommand;
			}
		}

		/// <summary>
		/// Gets edit group command.
		/// </summary>
		public DelegateCommand<object> EditGroupCommand
		{
			get
			{
				if (this.editGroupCommand == null)
				{
					this.editGroupCommand = new DelegateCommand<object>(this.EditGroup, this.CanEditGroup);
				}

				return this.editGroupCommand;
			}
		}

		/// <summary>
		/// Gets delete group command.
		/// </summary>
		public DelegateCommand<object> DeleteGroupCommand
		{
			get
			{
				if (this.deleteGroupCommand == null)
				{
					this.deleteGroupCommand = new DelegateCommand<object>(this.DeleteGroup, this.CanDeleteGroup);
				}

				return this.deleteGroupCommand;
			}
		}

		/// <summary>
		/// Gets save command.
		/// </summary>
		public DelegateCommand<object> SaveCommand
		{
			get
			{
				if (this.saveCommand == null)
				{
					this.saveCommand = new DelegateCommand<object>(this.Save);
				}

				return this.saveCommand;
			}
		}
		#endregion Properties.

		#region Abstract methods
		/// <summary>
		/// Creates group viewmodel.
		/// </summary>
		/// <param name="group">Source group.</param>
		/// <param name="parent">Parent group.</param>
		/// <returns>Returns new group.</returns>
		protected abstract GroupViewModel<TGroup> CreateGroup(TGroup group, GroupViewModel<TGroup> parent);
		#endregion

		#region Methods
		/// <summary>
		/// Init new empty group.
		/// </summary>
		/// <param name="newGroup">New empty group.</param>
		protected void InitNewGroup(GroupViewModel<TGroup> newGroup)
		{
			string strNewGroupName = this.GetNewGroupText() + " ";
			// Candidate names are "<new group text> 1", "<new group text> 2" and so on. The first
			// one not used by a live sibling wins. For example, with siblings "... 1" and "... 3",
			// the new group gets "... 2". Deleted siblings do not reserve a name. The ordering
			// does not affect which number is chosen.
			List<GroupViewModel<TGroup>> groups = this.SelectedGroup.Parent.Subgroups.Where(gr => !gr.IsDeleted).OrderBy(g => g.Name).ToList();
			int i = 1;
			while (groups.Any(g => g.Name == strNewGroupName + i))
			{
				i++;
			}

			newGroup.Name = strNewGroupName + i;
		}

		/// <summary>
		/// Init new empty group.
		/// </summary>
		/// <param name="newGroup">New empty group.</param>
		protected void InitNewSubgroup(GroupViewModel<TGroup> newGroup)
		{
			string strNewGroupName = this.GetNewGroupText() + " ";
			// This is the same numbering, but scoped to the live children of the selected group,
			// because that group becomes the new group's parent.
			List<GroupViewModel<TGroup>> groups = this.SelectedGroup.Subgroups.Where(gr => !gr.IsDeleted).OrderBy(g => g.Name).ToList();
			int i = 1;
			while (groups.Any(g => g.Name == strNewGroupName + i))
			{
				i++;
			}

			newGroup.Name = strNewGroupName + i;
		}

		/// <summary>
		/// Refreshes can exute commands status.
		/// </summary>
		private void RefreshCommandsCanExecute()
		{
			this.CreateNewGroupCommand.RaiseCanExecuteChanged();
			this.CreateNewSubgroupCommand.RaiseCanExecuteChanged();
			this.EditGroupCommand.RaiseCanExecuteChanged();
			this.DeleteGroupCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// save command
		/// </summary>
		/// <param name = "obj"> parameter </param>
		private void Save(object obj)
		{
			this.SaveChanges();
		}

		/// <summary>
		/// Gets string representation of new group name.
		/// </summary>
		/// <returns>Returns string representation of new group name.</returns>
		protected virtual string GetNewGroupText()
		{
			return Translator.GetString("strNewGroup");
		}
		#endregion

		#region Interface IGroupsTreeManager
		/// <summary>
		/// CanExecute method for create new group command.
		/// </summary>
		/// <param name="o">Parameter. </param>
		/// <returns>Returns true, if can execute. </returns>
		public bool CanCreateGroup(object o)
		{
			// Because SelectedGroup falls back to a non-null value, the null check is defensive. A
			// root or top-level selection takes the branch that lets CreateNewGroup choose a
			// default parent.
			return this.SelectedGroup == null
				|| this.SelectedGroup.Parent == null
				|| (this.SelectedGroup.Parent.IsDirectlyInheritable && !this.DisableModifying);
		}

		/// <summary>
		/// CanExecute method for create new subgroup command.
		/// </summary>
		/// <param name="o">Parameter.</param>
		/// <returns>Returns true, if can execute.</returns>
		public bool CanCreateSubgroup(object o)
		{
			return this.SelectedGroup != null
				&& this.SelectedGroup.IsDirectlyInheritable
				&& !this.DisableModifying;
		}

		/// <summary>
		/// Executes method for edit group command.
		/// </summary>
		/// <param name="o">Parameter.</param>
		public virtual void EditGroup(object o)
		{
			this.SelectedGroup.IsInEditMode = true;
		}

		/// <summary>
		/// CanExecute method for edit group command.
		/// </summary>
		/// <param name="o">Parameter.</param>
		/// <returns>Returns true, if can execute.</returns>
		public virtual bool CanEditGroup(object o)
		{
			return this.SelectedGroup != null && !this.SelectedGroup.IsReadOnly && !this.DisableModifying;
		}

		/// <summary>
		/// CanExecute method for delete group command.
		/// </summary>
		/// <param name="o">Parameter.</param>
		/// <returns>Returns true, if can execute.</returns>
		public virtual bool CanDeleteGroup(object o)
		{
			return this.SelectedGroup != null && !this.SelectedGroup.IsReadOnly && !this.DisableModifying;
		}

		/// <summary>
		/// Validates groups tree.
		/// </summary>
		/// <returns>List of validation errors.</returns>
		public List<ValidationResult> Validate()
		{
			List<ValidationResult> results = new List<ValidationResult>();

			// Only the group being renamed is validated. Other groups in the tree are not checked
			// here.
			if (this.SelectedGroup != null && this.SelectedGroup.IsInEditMode)
			{
				results.AddRange(this.SelectedGroup.Validate());
			}

			return results;
		}

		/// <summary>
		/// Finds group view model in groups tree by group.
		/// </summary>
		/// <param name="group">Group.</param>
		/// <returns>Group view model.</returns>
		public GroupViewModel<TGroup> FindGroupViewModel(TGroup group)
		{
			return this.RootGroup.FindGroupViewModel(group);
		}

		/// <summary>
		/// Saves changes.
		/// </summary>
		public virtual void SaveChanges()
		{
			// The tree is saved before removing deleted groups from it. Reversing the order would
			// remove groups from the tree before their deletion is written.
			this.RootGroup.Save(null, this.IsChecklistEnabled);
			this.RootGroup.RemoveGroups();
			this.GroupsService.SaveChanges();
		}

		/// <summary>
		/// Executes method for create new group command.
		/// </summary>
		/// <param name="o">Parameter.</param>
		public virtual void CreateNewGroup(object o)
		{
			if (this.SelectedGroup == null || this.SelectedGroup.Parent == null)
			{
				// With no usable parent, creation moves to the top-level group whose GroupBaseId
				// is 2. If none exists, the fallback getter picks a default group and creation
				// continues under that group's parent.
				this.SelectedGroup = this.Groups.FirstOrDefault(gr => gr.Group.GroupBaseId == 2);
			}

			// The getter falls back to the first group or the root, so this check returns when
			// that fallback yields nothing or a group with no parent to add under.
			if (this.SelectedGroup == default(GroupViewModel<TGroup>) || this.SelectedGroup.Parent == null)
			{
				return;
			}

			GroupViewModel<TGroup> newGroup = this.CreateGroup(null, this.SelectedGroup.Parent);
			// The flag is held around naming, so setting Name on the new group is treated as part
			// of its initialisation.
			newGroup.UpdatingGroupViewModelInProgress = true;
			this.InitNewGroup(newGroup);
			newGroup.UpdatingGroupViewModelInProgress = false;
			this.SelectedGroup.Parent.AddSubgroup(newGroup);
			this.SelectedGroup = newGroup;

			this.IsChanged = true;
			if (this.SelectedGroup != null)
			{
				// обновим грид
				if (SelectedGroup.Parent != null)
				{
					this.SelectedGroup.Parent.RefreshGroups();
				}

				this.SelectedGroup.IsInEditMode = true;
				if (this.SelectedGroup.Parent != null && !this.SelectedGroup.Parent.IsExpanded)
				{
					this.SelectedGroup.Parent.IsExpanded = true;
				}
			}
		}

		/// <summary>
		/// Executes method for create new subgroup command.
		/// </summary>
		/// <param name="o">Parameter.</param>
		public virtual void CreateNewSubgroup(object o)
		{
			// No CanExecute check is made here. The command's CanCreateSubgroup requires a
			// directly inheritable selection when modifying is allowed.
			GroupViewModel<TGroup> newGroup = this.CreateGroup(null, this.SelectedGroup);
			newGroup.UpdatingGroupViewModelInProgress = true;
			this.InitNewSubgroup(newGroup);
			newGroup.UpdatingGroupViewModelInProgress = false;
			this.SelectedGroup.AddSubgroup(newGroup);
			this.SelectedGroup = newGroup;

			IsChanged = true;
			if (this.SelectedGroup != null)
			{
				this.SelectedGroup.IsInEditMode = true;
				if (this.SelectedGroup.Parent != null && !this.SelectedGroup.Parent.IsExpanded)
				{
					this.SelectedGroup.Parent.IsExpanded = true;
				}
			}
		}

		/// <summary>
		/// Executes method for delete group command.
		/// </summary>
		/// <param name="o">Parameter.</param>
		public virtual void DeleteGroup(object o)
		{
			// The previous sibling is captured before the deletion so the selection can move to
			// it. With no previous sibling, it falls back to the parent, and for the root it falls
			// back to the first top-level group through the getter.
			GroupViewModel<TGroup> newSelectedGroup = this.SelectedGroup.Parent != null
				? ((ITreeViewItem)this.SelectedGroup.Parent).Subgroups.GetPrevious((ITreeViewItem)this.SelectedGroup) as GroupViewModel<TGroup>
				: null;

			GroupViewModel<TGroup> parent = this.SelectedGroup.Parent;
			// Deleting marks the group, removes it from the tree, and saves through the service at
			// once. Unlike create and rename, a delete is not held until the Save command.
			this.SelectedGroup.IsDeleted = true;
			this.SelectedGroup.RemoveGroups();
			this.GroupsService.SaveChanges();
			// The selection changes only after the deleted group is removed, so its change event
			// reaches the deleted view model no longer.
			this.SelectedGroup = newSelectedGroup ?? parent;
			if (this.SelectedGroup != null)
			{
				this.SelectedGroup.RefreshGroups();
			}
		}
		#endregion Interface IGroupsTreeManager
	}
}
