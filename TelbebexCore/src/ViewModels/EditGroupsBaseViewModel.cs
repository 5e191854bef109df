using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Prism.Commands;
using Unity;

namespace Telbebex.Core.ViewModels
{
	/// <summary>
	/// Base class for pages that edit group collection. Selected groups can also be edited with hierarchyview.
	/// </summary>
	/// <typeparam name="TGroup">Type of group.</typeparam>
	public abstract class EditGroupsBaseViewModel<TGroup> : BaseViewModel
		where TGroup : class, IGroupBase
	{
		#region Fields.
		/// <summary>
		/// Source collection of groups.
		/// </summary>
		private readonly IEnumerable<TGroup> groupsSource;

		private ObservableCollection<GroupWrapperViewModel<TGroup>> groups;

		/// <summary>
		/// Selected group in editing list.
		/// </summary>
		private GroupWrapperViewModel<TGroup> selectedGroup;

		/// <summary>
		/// Selected model group in editing list.
		/// </summary>
		private SimpleGroupViewModel<TGroup> selectedModelGroup;

		/// <summary>
		/// Delete model group in selection list command.
		/// </summary>
		private DelegateCommand<object> deleteGroupCommand;

		/// <summary>
		/// Add tag group command.
		/// </summary>
		private DelegateCommand<object> addGroupCommand;

		/// <summary>
		/// Internal tag groups used in editor.
		/// </summary>
		private ObservableCollection<SimpleGroupViewModel<TGroup>> internalModelGroups;

		/// <summary>
		/// Groups helper.
		/// </summary>
		private readonly IGroupsHelper<TGroup> groupsHelper;
		#endregion Fields.

		#region Properties.
		/// <summary>
		/// Gets informational text.
		/// </summary>
		public abstract string GroupInfoText { get; }
		#endregion Properties.

		#region Constructors.
		/// <summary>
		/// Initializes a new instance of the <see cref="EditGroupsBaseViewModel{TGroup}"/> class.
		/// </summary>
		/// <param name="container">Unity container.</param>
		/// <param name="groupsSource">Collection of groups.</param>
		/// <param name="groupsHelper">Groups helper.</param>
		protected EditGroupsBaseViewModel(IUnityContainer container, IEnumerable<TGroup> groupsSource, IGroupsHelper<TGroup> groupsHelper)
		{
			this.Container = container;
			this.groupsSource = groupsSource;
			this.groupsHelper = groupsHelper;
		}
		#endregion Constructors.

		#region Public members.
		/// <summary>
		/// Gets a value indicating whether is new model.
		/// </summary>
		public bool IsNew
		{
			get
			{
				return this.groupsHelper.IsNew;
			}
		}

		/// <summary>
		/// Gets groups collection.
		/// </summary>
		public IEnumerable<GroupWrapperViewModel<TGroup>> Groups
		{
			get
			{
				if (this.groups == null)
				{
					// Built once from the tree manager's top-level groups and kept until EndEdit
					// clears it, so the next read rebuilds it from the current tree.
					this.groups = new ObservableCollection<GroupWrapperViewModel<TGroup>>(
						this.groupsHelper.GroupsTreeManager.Groups.Select(cgr => new GroupWrapperViewModel<TGroup>(cgr, null)));
				}

				// Deleted wrappers stay in the backing collection and are only filtered out here.
				// Each read returns a fresh lazy query, so callers that enumerate it twice can see
				// different results.
				return this.groups.Where(gr => !gr.IsDeleted);
			}
		}

		/// <summary>
		/// Gets or sets selected tag group in <see cref="EditGroupsBaseViewModel{TGroup}"/>.
		/// </summary>
		public GroupWrapperViewModel<TGroup> SelectedGroup
		{
			get
			{
				return this.selectedGroup;
			}

			set
			{
				// Selection changes are ignored while the helper is not editing, so the view
				// cannot move the selection in read-only mode.
				if (this.selectedGroup == value || !this.groupsHelper.IsEditing)
				{
					return;
				}

				this.selectedGroup = value;
				this.RefreshCommands();
				this.OnPropertyChanged("SelectedGroup");
			}
		}

		/// <summary>
		/// Gets internal model groups collections.
		/// </summary>
		internal ObservableCollection<SimpleGroupViewModel<TGroup>> InternalModelGroups
		{
			get
			{
				if (this.internalModelGroups == null)
				{
					if (this.groupsSource != null)
					{
						this.internalModelGroups = new ObservableCollection<SimpleGroupViewModel<TGroup>>(
						this.groupsSource.Select(cg => this.CreateSimpleGroup(this.groupsHelper.GroupsTreeManager.FindGroupViewModel(cg))));
					}
					else
					{
						this.internalModelGroups = new ObservableCollection<SimpleGroupViewModel<TGroup>>();
					}

					// When the source is null or empty, the tree manager's selected group is
					// seeded as the only member, so a new record starts with one group.
					if (this.internalModelGroups.Count == 0)
					{
						this.internalModelGroups.Add(this.CreateSimpleGroup(this.groupsHelper.GroupsTreeManager.SelectedGroup));
					}
				}

				return this.internalModelGroups;
			}
		}

		/// <summary>
		/// Gets model tag groups collection.
		/// </summary>
		public IEnumerable<SimpleGroupViewModel<TGroup>> ModelGroups
		{
			get
			{
				return this.InternalModelGroups.Where(cg => !cg.IsDeleted);
			}
		}

		/// <summary>
		/// Gets or sets selected model tag group in <see cref="EditGroupsBaseViewModel{TGroup}"/>.
		/// </summary>
		public virtual SimpleGroupViewModel<TGroup> SelectedModelGroup
		{
			get
			{
				return this.selectedModelGroup;
			}

			set
			{
				if (this.selectedModelGroup == value || !this.groupsHelper.IsEditing)
				{
					return;
				}

				this.selectedModelGroup = value;
				this.RefreshCommands();
				this.OnPropertyChanged("SelectedModelGroup");
			}
		}

		/// <summary>
		/// Gets the command to delete selected model tag group from list and tag groups collection.
		/// </summary>
		public DelegateCommand<object> DeleteGroupCommand
		{
			get
			{
				if (this.deleteGroupCommand == null)
				{
					this.deleteGroupCommand = new DelegateCommand<object>(arg => this.RemoveGroup(this.SelectedModelGroup), o => this.SelectedModelGroup != null);
				}

				return this.deleteGroupCommand;
			}
		}

		/// <summary>
		/// Gets the command to add selected tag group to model collection.
		/// </summary>
		public DelegateCommand<object> AddGroupCommand
		{
			get
			{
				if (this.addGroupCommand == null)
				{
					this.addGroupCommand = new DelegateCommand<object>(
						arg =>
						{
							SimpleGroupViewModel<TGroup> group = this.CreateSimpleGroup(this.SelectedGroup.Group);
							this.AddGroup(group);
						},
						o => this.SelectedGroup != null && this.ModelGroups.All(cg => !ReferenceEquals(cg.Group, this.SelectedGroup.Group)));
				}

				return this.addGroupCommand;
			}
		}
		#endregion Public members.

		#region Public methods.
		/// <summary>
		/// Creates simple tag group view model.
		/// </summary>
		/// <param name="group">Source tag group.</param>
		/// <returns>Returns simple tag group view model.</returns>
		public SimpleGroupViewModel<TGroup> CreateSimpleGroup(GroupViewModel<TGroup> group)
		{
			return new SimpleGroupViewModel<TGroup>(this.Container, group);
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			// Only the simple group view models created here are disposed. The wrappers in groups
			// are not disposed.
			base.Dispose(disposing);

			if (disposing && this.internalModelGroups != null)
			{
				foreach (SimpleGroupViewModel<TGroup> item in this.internalModelGroups)
				{
					item.Dispose();
				}
			}
		}
		#endregion Public methods.

		#region Local methods.
		/// <summary>
		/// Refreshes commands can execute status.
		/// </summary>
		private void RefreshCommands()
		{
			this.AddGroupCommand.RaiseCanExecuteChanged();
			this.DeleteGroupCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// return the string at the basis of which must be forming errors about zero groups.
		/// </summary>
		/// <returns>
		/// string value
		/// </returns>
		protected abstract string GetZeroGroupsValidationText();

		/// <summary>
		/// Adds simple tag group to model collection.
		/// </summary>
		/// <param name="group">A simple tag group to model collection.</param>
		public void AddGroup(SimpleGroupViewModel<TGroup> group)
		{
			this.InternalModelGroups.Add(group);
			this.OnPropertyChanged("ModelGroups", true);
			this.groupsHelper.SetIsChanged();
		}

		/// <summary>
		/// Removes simple tag group from model collection.
		/// </summary>
		/// <param name="group">A simple tag group to model collection.</param>
		public void RemoveGroup(SimpleGroupViewModel<TGroup> group)
		{
			// Removal only marks the entry, so Save can still find it and remove the matching
			// context group from the source collection.
			group.IsDeleted = true;

			this.OnPropertyChanged("ModelGroups", true);
			this.groupsHelper.SetIsChanged();
		}

		/// <summary>
		/// Removes tag groups from list.
		/// </summary>
		/// <param name="viewModels">Viww models of tag groups being removed.</param>
		public void DeleteCompanyGroupsFromList(IEnumerable<SimpleGroupViewModel<TGroup>> viewModels)
		{
			// The list is copied first because the argument may be a view over
			// InternalModelGroups, and removing from it during enumeration would throw.
			foreach (SimpleGroupViewModel<TGroup> group in viewModels.ToList())
			{
				group.Dispose();
				this.InternalModelGroups.Remove(group);
			}

			// This clears the selection because the selected entry may have been disposed and
			// removed. The setter ignores it while not editing.
			this.SelectedModelGroup = null;
		}

		/// <summary>
		/// Saves changes to source collection.
		/// </summary>
		/// <param name="sourceCollection">Source collection.</param>
		/// <param name="dbService">Db service.</param>
		public void Save(ICollection<TGroup> sourceCollection, IGroupsDatabaseService<TGroup> dbService)
		{
			// The early exit needs both no change flag and equal counts. A count mismatch, for
			// example a seeded default group with an empty source, still forces a pass.
			if (!this.IsChanged && sourceCollection.Count == this.InternalModelGroups.Count)
			{
				return;
			}

			foreach (SimpleGroupViewModel<TGroup> group in this.InternalModelGroups)
			{
				// Groups are resolved to the database service's own instances, so the source
				// collection only ever receives entities from that service.
				TGroup contextGroup = dbService.GetContextGroup(group.Group.Group);
				if (group.IsDeleted)
				{
					// The deleted entry is removed from the source collection using that
					// collection's own equality. If it was never present, nothing happens.
					sourceCollection.Remove(contextGroup);
				}
				else
				{
					// Duplicates are checked with the service's AreEqual rather than reference
					// equality, so re-adding an existing link adds nothing.
					if (!sourceCollection.Any(c => dbService.AreEqual(c, contextGroup)))
					{
						sourceCollection.Add(contextGroup);
					}
				}
			}
		}

		/// <summary>
		/// Ends edit.
		/// </summary>
		public void EndEdit()
		{
			// This drops the cached wrapper list so the next Groups read rebuilds it from the
			// current tree.
			this.groups = null;
		}

		/// <summary>
		/// Validates changes.
		/// </summary>
		/// <returns>Returns collection of validation results.</returns>
		public List<Validation.ValidationResult> Validate()
		{
			List<Validation.ValidationResult> results = new List<Validation.ValidationResult>();
			// At least one non-deleted link must remain. An empty list produces a single Critical
			// result.
			if (this.ModelGroups.Count() == 0)
			{
				results.Add(new Validation.ValidationResult(ErrorLevel.Critical, this.GetZeroGroupsValidationText()));
			}

			return results;
		}
		#endregion Local methods.
	}
}
