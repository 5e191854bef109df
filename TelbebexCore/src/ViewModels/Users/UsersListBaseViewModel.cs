using Telbebex.Core.Common;
using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Validation;
using Telbebex.Core.ViewModels.Companies;
using Telbebex.Prism.Commands;
using Telbebex.Prism.Events;
using Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telbebex.Core.ViewModels.Users
{
    /// <summary>
    /// This class provides functionality for viewmodels related to users
    /// </summary>
    public class UsersListBaseViewModel : BaseViewModel, IUserHelper
    {
        private ObservableCollection<UserTreeViewModel> userRoles;
        private UserTreeViewModel selectedUserTreeItem;
        private bool selectedUserTreeItemChanged;
        private ObservableCollection<PermissionsTreeViewModel> permissions;
        private PermissionsTreeViewModel permissionsViewModel;
        private DelegateCommand<object> saveCommand;
        private object activeItem;

        #region Ctor

        public UsersListBaseViewModel(IUnityContainer container, IUsersDatabaseServiceBase userService)
        {
            Container = container;
            UsersDatabaseService = userService;
            UsersService = Container.Resolve<IUsersService>();

            SelectedUserTreeItemChanged = false;

            if (this.permissions == null)
            {
                this.permissions = new ObservableCollection<PermissionsTreeViewModel>();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Users data base service
        /// </summary>
        protected IUsersDatabaseServiceBase UsersDatabaseService { get; set; }

        /// <summary>
        /// Users service
        /// </summary>
        protected IUsersService UsersService { get; set; }

        /// <summary>
        /// Gets the user roles
        /// </summary>
        public ObservableCollection<UserTreeViewModel> UserRoles
        {
            get
            {
                if (userRoles == null)
                {
                    userRoles = new ObservableCollection<UserTreeViewModel>();
                    // Read-only roles are left out of the tree, so their users cannot be edited or
                    // selected here. The list is loaded once and cached until it is set back to
                    // null.
                    var roles = UsersDatabaseService.GetUserRoles().Where(r => !r.IsReadOnly);
                    foreach (var role in roles)
                    {
                        userRoles.Add(CreateTreeViewModel(Container, role, this));
                    }
                }
                return userRoles;
            }
        }

        /// <summary>
        /// This method is the factory of the viewmodels
        /// this is made for inheritance purposes so child viewModels can create its childs
        /// </summary>
        protected virtual UserTreeViewModel CreateTreeViewModel(IUnityContainer container, IUserRole userRole, UsersListBaseViewModel usersListBaseViewModel)
        {
            return new UserTreeViewModel(container, userRole, this);
        }

        /// <summary>
        /// Gets the users
        /// </summary>
        public IList<UserBaseViewModel> Users { get { return null; } }

        public virtual IEnumerable<UserBaseViewModel> FilteredUsers { get { return this.Users; } }

        /// <summary>
        /// Gets or sets the selected user
        /// </summary>
        public UserTreeViewModel SelectedUserTreeItem
        {
            get
            {
                if (selectedUserTreeItem == null)
                {
                    // With nothing selected, the first user of the first role is chosen. This
                    // assumes UserRoles is not empty. Assigning through the setter also loads that
                    // user's permission tree.
                    SelectedUserTreeItem = UserRoles.FirstOrDefault().Users.FirstOrDefault();
                }
                return selectedUserTreeItem;
            }
            set
            {
                if (this.selectedUserTreeItem != value)
                {
                    this.selectedUserTreeItem = value;

                    // A user node shows that user's permission tree, and a role root node shows
                    // the role's shared tree. Both are created on first selection.
                    if (!selectedUserTreeItem.IsRoot)
                    {
                        SelectPermissionFromUser();
                    }
                    else
                    {
                        SelectPermissionFromRole();
                    }

                    OnPropertyChanged(nameof(SelectedUserTreeItem));
                    // Raised on every actual selection change, including the default selection
                    // made in the getter.
                    this.SelectedUserTreeItemChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag for selected user changed
        /// </summary>
        public bool SelectedUserTreeItemChanged
        {
            get
            {
                return selectedUserTreeItemChanged;
            }
            set
            {
                selectedUserTreeItemChanged = value;
                OnPropertyChanged(nameof(this.SelectedUserTreeItemChanged));
            }
        }

        /// <summary>
        /// Gets or sets the view model of the permissions
        /// </summary>
        public PermissionsTreeViewModel PermissionsViewModel
        {
            get
            {
                return permissionsViewModel;
            }
            set
            {
                if (this.permissionsViewModel != value)
                {
                    this.permissionsViewModel = value;
                    OnPropertyChanged(nameof(this.PermissionsViewModel));
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected user
        /// </summary>
        public UserBaseViewModel SelectedUser { get; set; }

        /// <summary>
        /// Selected group of users
        /// </summary>
        public GroupViewModel<IUserRole> SelectedGroup { get; set; }

        /// <summary>
        /// Save changes comman
        /// applicable in editable viewmodles only
        /// </summary>
        public DelegateCommand<object> SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new DelegateCommand<object>(SaveChanges);
                }
                return saveCommand;
            }
        }

        /// <summary>
        /// Gets the user roles groups TreeView view model
        /// </summary>
        public GroupsTreeViewModel<IUserRole> GroupsViewModel { get { return null; } }

        /// <summary>
        /// This works as a flag so the save command in the listview can work only in case there is only one administrator
        /// </summary>
        public bool IsOnlyOneAdministrator { get { return false; } }

        /// <summary>
        /// Property working as a flag for making a listview editable or read only
        /// </summary>
        public bool EditMode { get; set; }

        /// <summary>
        /// This is used in a place where there is a tabcontrol in order to determine which tab is selected
        /// and based on it to make commands un-available or not
        /// </summary>
        public object ActiveItem
        {
            get
            {
                return activeItem;
            }
            set
            {
                if (value != activeItem)
                {
                    activeItem = value;
                    OnPropertyChanged(nameof(ActiveItem));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the screen is in Groups mode
        /// </summary>
        public bool GroupsMode { get; set; }

        /// <summary>
        /// A missing selection counts as unchanged.
        /// </summary>
        public bool SelectedUserIsChanged => SelectedUser != null && SelectedUser.IsChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Create user view model 
        /// Factory method
        /// </summary>
        /// <param name="user">User for viewmodel</param>
        /// <returns>Instance of UserBaseViewModel</returns>
        protected virtual UserBaseViewModel CreateUserViewModel(IUser user)
        {
            return new UserBaseViewModel(user, this, Container);
        }

        /// <summary>
        /// Saves changes made to user roles and users
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void SaveChanges(object obj)
        {
            // Read the signed-in user's state before anything is saved. The loop below clears
            // IsChanged flags and the roles are rebuilt afterwards, so this check cannot be made
            // once saving has started.
            bool isActiveUserChanged = IsActiveUserChanged();

            // iterate over all the roles, there, we have all the id's
            foreach (UserTreeViewModel userRoleViewModel in UserRoles)
            {
                // iterate over all the users in each userRole
                foreach (var user in userRoleViewModel.Users)
                {
                    PermissionsTreeViewModel permissionToBeSaved = permissions.FirstOrDefault(p => p.UserViewModel == user.User);

                    // if the user is marked for deletion
                    // and it is in the database
                    if (user.User.UserDetails.IsDeleted && !user.User.UserDetails.IsNew)
                    {
                        UsersDatabaseService.DeleteUser(user.User.User);
                        UsersDatabaseService.SaveChanges();
                    }
                    // if the user is chenged
                    else if (user.User.UserDetails.IsChanged)
                    {
                        if (ValidateEditedUser(user))
                        {
                            // save data
                            bool isNew = user.User.IsNew;
                            user.User.SaveChanges(UsersDatabaseService);
                            UsersDatabaseService.SaveChanges();

                            // Reload the user by name so the view model holds the stored entity
                            // and its database id. This relies on names being unique, which
                            // CheckForDuplicates enforces before saving.
                            user.User.User = UsersDatabaseService.GetUserByName(user.User.UserDetails.Name);

                            if (isNew)
                            {
                                // A new user's permission tree was built before the user had a
                                // database id and is matched only by NewUserId. Build a tree bound
                                // to the stored user, copy the ticks from the old tree across,
                                // then swap it into permissions so there is still one tree per
                                // user.
                                PermissionsViewModel = CreatePermissionsTreeViewModel(user.UserRole, user.User);
                                permissionToBeSaved = permissions.FirstOrDefault(p => p.UserViewModel != null && p.UserViewModel.NewUserId == user.User.NewUserId);
                                PermissionsViewModel = CopyPermissions(permissionToBeSaved, PermissionsViewModel);

                                this.permissions.Remove(permissionToBeSaved);
                                this.permissions.Add(PermissionsViewModel);

                                permissionToBeSaved = PermissionsViewModel;
                            }

                            user.IsChanged = false;
                        }
                        else
                        {
                            permissionToBeSaved = null;
                            // Failed validation ends the whole save. Users handled earlier in this
                            // pass are already stored, later users and the role permission trees
                            // are left unsaved, and IsChanged stays set.
                            return;
                        }
                    }

                    if (permissionToBeSaved != null)
                    {
                        permissionToBeSaved.SaveChanges();
                        permissionToBeSaved.IsChanged = false;
                    }
                }
            }

            // This saves the trees that the per-user loop did not reach, such as role-level trees
            // whose User is null. The trees saved above already had IsChanged cleared and are
            // skipped here.
            foreach (var permissionToBeSaved in this.permissions.Where(p => p.IsChanged))
            {
                permissionToBeSaved.SaveChanges();
                permissionToBeSaved.IsChanged = false;
            }

            IsChanged = false;

            // Clearing the cache makes the next UserRoles read reload roles and users from the
            // database, so new ids and deletions show up.
            userRoles = null;
            OnPropertyChanged(nameof(UserRoles));

            // Publish the new info first, then reopen the login window, so the signed-in user must
            // authenticate against the saved data.
            if (isActiveUserChanged)
            {
                Container.Resolve<IEventAggregator>().GetEvent<ActiveUserInfoChangedEvent>().Publish(new UserInfo { Name = UsersService.ActiveUser.Name });

                Container.Resolve<IUsersService>().OpenLoginWindow(enforceLogin:true);
            }
        }

        /// <summary>
        /// Checks whether the active user is changed
        /// </summary>
        /// <returns>True if changed</returns>
        private bool IsActiveUserChanged()
        {
            // SingleOrDefault throws if the signed-in user's id appears in more than one role
            // node. Each stored user is expected to sit under exactly one role.
            var activeUser = UserRoles.SelectMany(ur => ur.Users)
                    .Select(u => u.User)
                    .SingleOrDefault(u => u.User != null && u.User.UserId == UsersService.ActiveUser.UserId);

            if (activeUser != null)
            {
                // The account counts as changed if either its details or its own permission tree
                // were edited. Either one leads to a fresh sign-in after saving.
                if (activeUser.IsChanged || permissions.Any(p => p.IsChanged && p.User != null && p.User.UserId == activeUser.User.UserId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Delete selected user
        /// </summary>
        /// <param name="userToBeDeleted">user which is going to be deleted</param>
        protected virtual void DeleteSelectedUser(UserBaseViewModel userToBeDeleted)
        {
            // A stored user is deleted from the database straight away. An unsaved one only exists
            // in the tree, so it is simply removed from its role node.
            if (userToBeDeleted.User != null)
            {
                UsersDatabaseService.DeleteUser(userToBeDeleted.User);
                UsersDatabaseService.SaveChanges();
            }
            else
            {
                // Keep the node being removed. The selection then moves to that role's root node
                // (User == null), and the user is removed from the root's Users.
                var userTreeViewModel = SelectedUserTreeItem;
                SelectedUserTreeItem = UserRoles
                    .Where(ur => ur.UserRole.UserRoleId == userToBeDeleted.UserDetails.SelectedUserRole.UserRoleId && ur.User == null)
                    .FirstOrDefault();
                SelectedUserTreeItem.Users.Remove(userTreeViewModel);
            }

            // Rebuild the roles from the database so the tree matches the stored users.
            userRoles = null;
            OnPropertyChanged(nameof(UserRoles));

            IsChanged = false;
        }

        /// <summary>
        /// Asks logged user for confirmation
        /// </summary>
        /// <returns>yes or no result</returns>
        protected virtual UserResult AskUserForConfirmation()
        {
            return UserResult.Yes;
        }

        /// <summary>
        /// Shows popup and asks user for confirmation
        /// </summary>
        /// <param name="validationRes">Validation results</param>
        /// <returns>True is operation should continue, false otherwise</returns>
        protected virtual bool ShowValidationPrompt(List<ValidationResult> validationRes)
        {
            // The save goes on when no result is Critical. Warnings alone do not block it.
            return validationRes.All(vr => vr.ErrorLevel != ErrorLevel.Critical);
        }

        /// <summary>
        /// Publishes notifications for the end user
        /// </summary>
        /// <param name="publish">True if should be published</param>
        /// <param name="results">Validation results</param>
        protected virtual void PublishUserNotifications(bool publish, List<ValidationResult> results)
        {
        }

        /// <summary>
        /// This method is used to set the permission for the given item
        /// depending on the selection the user made, makes .... management of the permissions
        /// </summary>
        private void SelectPermissionFromUser()
        {
            if (this.permissions == null)
            {
                return;
            }

            if (selectedUserTreeItem.User != null)
            {
                // Per-user trees are matched by view model reference, so a rebuilt
                // UserBaseViewModel for the same user gets a new tree.
                this.PermissionsViewModel = permissions.FirstOrDefault(p => p.UserViewModel == selectedUserTreeItem.User);
                if (this.permissionsViewModel == null)
                {
                    var permission = AddNewPermission(selectedUserTreeItem.UserRole, selectedUserTreeItem.User);
                    this.PermissionsViewModel = permission;
                    SetIsExpanded();
                }
            }
        }

        /// <summary>
        /// Sets permissions for user role
        /// </summary>
        private void SelectPermissionFromRole()
        {
            if (this.permissions == null)
            {
                return;
            }

            // The role tree is the one with no user attached. Per-user trees of the same role are
            // skipped.
            this.PermissionsViewModel = permissions.FirstOrDefault(p => p.User == null && p.UserRole == selectedUserTreeItem.UserRole);
            if (this.permissionsViewModel == null)
            {
                var permission = AddNewPermission(selectedUserTreeItem.UserRole, null);
                this.PermissionsViewModel = permission;
                SetIsExpanded();
            }
        }
        
        /// <summary>
        /// Call when new permission is created
        /// </summary>
        /// <param name="permission">Permission tree ViewModel</param>
        protected virtual void NewPermissionsTreeAdded(PermissionsTreeViewModel permission)
        {
        }

        /// <summary>
        /// Creates permissions for the given user 
        /// Factory method
        /// </summary>
        /// <param name="userRole">User role</param>
        /// <param name="user">User</param>
        /// <returns>PermissionsTreeViewModel</returns>
        protected virtual PermissionsTreeViewModel CreatePermissionsTreeViewModel(IUserRole userRole, UserBaseViewModel user)
        {
            return new PermissionsTreeViewModel(Container, userRole, Container.Resolve<IPermissionsDatabaseService>(), user);
        }

        /// <summary>
        /// Checks whether the user, selected in the tree
        /// can be deleted 
        /// </summary>
        /// <returns>Flag whether true if the item when selected can be deleted</returns>
        protected bool CanDeleteUser()
        {
            // The signed-in account can never be deleted from here. The check compares names, not
            // ids.
            return SelectedUserTreeItem != null 
                && SelectedUserTreeItem.User != null 
                && !SelectedUserTreeItem.IsRoot 
                && SelectedUserTreeItem.CanEditUsers
                && SelectedUserTreeItem.User.Name != UsersService.ActiveUser.Name;
        }

        #endregion

        #region Methods & Abstract

        protected virtual void ClearNotificationMessages()
        {
        }
        #endregion
       
        #region IUserHelper

        /// <summary>
        /// Checks whether or not additional user can be added
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public virtual bool CanAddNewUser(object o)
        {
            // New users can only be added under a role root node whose users the current user may
            // edit.
            return SelectedUserTreeItem != null && SelectedUserTreeItem.IsRoot && SelectedUserTreeItem.CanEditUsers;
        }

        /// <summary>
        /// Add a new user 
        /// </summary>
        public virtual void AddNewUserInSelectedGroup(object obj)
        {
            var user = CreateUserViewModel(null);
            var newUser = new UserTreeViewModel(Container, user, this);
            // The new user's role is taken from the selected role node. CanAddNewUser only
            // allows this when a role root is selected.
            newUser.User.UserDetails.SelectedUserRole = newUser.User.UserDetails.UserRoles.
                FirstOrDefault(ur => ur.UserRoleId == SelectedUserTreeItem.UserRole.UserRoleId);
            SelectedUserTreeItem.Users.Add(newUser);
            newUser.UserRole = SelectedUserTreeItem.UserRole;
            this.SelectedUserTreeItem = newUser;
            OnPropertyChanged(nameof(UserRoles));

            // The new user is only held in memory until SaveChanges, which inserts it because its
            // details are marked changed.
            this.IsChanged = true;
        }

        /// <summary>
        /// Checks for duplicate entities
        /// </summary>
        /// <param name="user">User view model</param>
        /// <returns>True or false</returns>
        public bool CheckForDuplicates(UserBaseViewModel user)
        {
            // The user's own stored row is excluded by id. A user with no stored entity (User is
            // null) is compared against every stored name.
            return UsersDatabaseService.GetUsers().Any(u => u.Name == user.UserDetails.Name && (user.User == null || u.UserId != user.User.UserId));
        }

        /// <summary>
        /// Copies permissions from the user 
        /// </summary>
        /// <param name="obj">User from whom to copy</param>
        public virtual void CopyPermissionsFrom(object obj)
        {
            var copyFromUser = obj as UserTreeViewModel;
            PermissionsTreeViewModel copyFrom;
            PermissionsTreeViewModel copyTo = this.PermissionsViewModel;

            if (copyFromUser.IsRoot)
            {
                copyFrom = permissions.FirstOrDefault(p => p.User == null && p.UserRole == copyFromUser.UserRole);
                if (copyFrom == null)
                {
                    // If the source has never been selected it has no tree yet, so one is created
                    // and registered first to copy from.
                    copyFrom = AddNewPermission(copyFromUser.UserRole, null);
                }
            }
            // if copy form a user
            else
            {
                copyFrom = permissions.FirstOrDefault(p => p.UserViewModel == copyFromUser.User);
                if (copyFrom == null)
                {
                    copyFrom = AddNewPermission(copyFromUser.UserRole, copyFromUser.User);
                }
            }

            // Take the target tree out before copying and add it back afterwards, so permissions
            // never holds two trees for the same user or role.
            this.permissions.Remove(copyTo);
            copyTo = CopyPermissions(copyFrom, copyTo);
            NewPermissionsTreeAdded(copyTo);

            this.permissions.Add(copyTo);
            this.PermissionsViewModel = copyTo;
            SetIsExpanded();
            this.IsChanged = true;
        }

        /// <summary>
        /// Copies permissions to the user
        /// </summary>
        /// <param name="obj">User to whom to copy</param>
        public virtual void CopyPermissionsTo(object obj)
        {
            var copyToUser = obj as UserTreeViewModel;

            PermissionsTreeViewModel copyTo;
            if (copyToUser.IsRoot)
            {
                copyTo = permissions.FirstOrDefault(p => p.User == null && p.UserRole == copyToUser.UserRole);
            }
            else
            {
                copyTo = permissions.FirstOrDefault(p => p.UserViewModel == copyToUser.User);

            }

            if (copyTo != null)
            {
                permissions.Remove(copyTo);
            }
            else
            {
                // A target that has never been selected gets a fresh tree here. Unlike
                // AddNewPermission, NewPermissionsTreeAdded is not called for it.
                copyTo = CreatePermissionsTreeViewModel(copyToUser.UserRole, copyToUser.User);
            }

            // The target tree is filled and stored. The tree shown on screen stays the source's
            // tree.
            permissions.Add(CopyPermissions(this.PermissionsViewModel, copyTo));
            IsChanged = true;
        }

        /// <summary>
        /// Copies Permissions from one ViewModel to another
        /// </summary>
        /// <param name="copyFrom">Permissions to be copied</param>
        /// <param name="copyTo">Perminssion to be copied to</param>
        /// <returns>Prmissions filled with the new data</returns>
        public PermissionsTreeViewModel CopyPermissions(PermissionsTreeViewModel copyFrom, PermissionsTreeViewModel copyTo)
        {
            // Both trees must have the same shape: a first root node, and subgroups matched by
            // Name on three levels. Only IsChecked is copied. copyTo is filled in place and
            // returned.
            copyTo.Permissions.FirstOrDefault().IsChecked = copyFrom.Permissions.FirstOrDefault().IsChecked;
            foreach (var group in copyTo.Permissions.FirstOrDefault().Subgroups)
            {
                var fromGroup = copyFrom.Permissions.FirstOrDefault().Subgroups.FirstOrDefault(s => s.Name == group.Name);
                // IsChecked is nullable here, and the indeterminate state is copied as it is.
                group.IsChecked = fromGroup.IsChecked;
                foreach (var subgroup in group.Subgroups)
                {
                    var fromSubgroup = fromGroup.Subgroups.FirstOrDefault(s => s.Name == subgroup.Name);
                    subgroup.IsChecked = fromSubgroup.IsChecked;
                    foreach (var subSubgroup in subgroup.Subgroups)
                    {
                        subSubgroup.IsChecked = fromSubgroup.Subgroups.FirstOrDefault(s => s.Name == subSubgroup.Name).IsChecked;
                    }
                }
            }

            return copyTo;
        }

        /// <summary>
        /// Every new tree goes through NewPermissionsTreeAdded before it is registered, so derived
        /// view models can set it up.
        /// </summary>
        private PermissionsTreeViewModel AddNewPermission(IUserRole role, UserBaseViewModel user)
        {
            var permission = CreatePermissionsTreeViewModel(role, user);
            NewPermissionsTreeAdded(permission);
            permissions.Add(permission);

            return permission;
        }

        private void SetIsExpanded()
        {
            // Groups are expanded only when the tree has a root group. Flat trees are left as they
            // are.
            if (PermissionsViewModel.Groups.Any(gr => gr.IsRoot))
            {
                foreach (var group in PermissionsViewModel.Groups)
                {
                    group.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Validates user data
        /// </summary>
        /// <param name="user">User which is going to be validated</param>
        /// <returns>List of validation results</returns>
        public List<ValidationResult> Validate(UserTreeViewModel user)
        {
            List<ValidationResult> validationResult = new List<ValidationResult>();
            // Role root nodes have no user details, so they always pass with an empty result list.
            if (user != null && !user.IsRoot)
            {
                validationResult.AddRange(user.User.Validate(true));
            }
            PublishUserNotifications(true, validationResult);

            return validationResult;
        }

        /// <summary>
        /// Validates user before saving changes
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public virtual bool ValidateEditedUser(UserTreeViewModel user)
        {
            var validationResult = Validate(user);

            // A prompt is shown only when some result is not NoError. The base prompt lets the
            // save go on unless a result is Critical.
            if (validationResult.Any(vr => vr.ErrorLevel != ErrorLevel.NoError))
            {
                if (!ShowValidationPrompt(validationResult))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether the given user roles contains any users/items
        /// </summary>
        /// <param name="userRoleViewModel">User role view model to check</param>
        /// <returns></returns>
        public bool ContainsUsers(GroupViewModel<IUserRole> userRoleViewModel)
        {
            return true;
        }

        /// <summary>
        /// Saves data to the database
        /// </summary>
        /// <param name="o">User to save</param>
        public void SaveSelectedUserToDatabase(object o)
        {
            // Database changes are stored before EndEdit, so the edit session closes only after
            // the data is written.
            UsersDatabaseService.SaveChanges();
            this.SelectedUser.EndEdit();
            ClearNotificationMessages();
        }

        /// <summary>
        /// Ends the edit mode for the selected user
        /// </summary>
        /// <param name="cancelEdit">True if edit should be cancelled</param>
        public void EndEditingUserWithoutValidation(bool cancelEdit)
        {
            // CancelEdit rolls back the pending changes. EndEdit then closes the edit session in
            // both cases.
            if (cancelEdit)
            {
                this.SelectedUser.CancelEdit();
            }

            this.SelectedUser.EndEdit();
            ClearNotificationMessages();
        }

        #endregion

        #region Protected

        /// <summary>
        /// Creates PermissionsTreeViewModel for the user role
        /// override this method for more specialized PermissionsViewModel
        /// </summary>
        /// <param name="userRole">User role</param>
        /// <returns>PermissionsTreeViewModel</returns>
        protected virtual PermissionsTreeViewModel CreatePermissionsTreeViewModel(GroupViewModel<IUserRole> userRole)
        {
            return new PermissionsTreeViewModel(Container, userRole.Group, Container.Resolve<IPermissionsDatabaseService>(), null);
        }

        protected virtual GroupsTreeViewModel<IUserRole> CreateUserRolesViewModel()
        {
            return new BaseGroupsTreeViewModel<IUserRole>(Container, UsersDatabaseService);
        }

        protected virtual void StartEditingUser(UserBaseViewModel user)
        {
            user.BeginEdit();
        }

        public virtual void RefreshCommandsCanExecute()
        {
        }

        protected virtual void RefreshUsers()
        {
            OnPropertyChanged(nameof(Users));
            RefreshCommandsCanExecute();
            OnPropertyChanged("CountUsers");
        }

        protected virtual void SetPropertyValue(string propertyName, bool value)
        {

        }

        protected virtual void MoveFocusAfterEndEdit()
        {
        }

        /// <summary>
        /// Ends the Edit mode 
        /// Converts Grid into readonly
        /// </summary>
        public void EndEditMode()
        {
            // Property change is raised by hand because EditMode is an auto-property with no
            // notification.
            EditMode = false;
            OnPropertyChanged(nameof(EditMode));
            MoveFocusAfterEndEdit();
        }

        /// <summary>
        /// Searches through the Users
        /// </summary>
        protected bool FilterUser(object item)
        {
            return true;
        }

        /// <summary>
        /// Add new user to list and update view regarding to IsEditMode property
        /// </summary>
        public void AddUser()
        {
            var user = this.CreateUserViewModel(null);
            // The user is put into edit mode before it is added, so the list shows it as editable
            // straight away.
            user.UserDetails.IsNewlyAdded = true;

            user.BeginEdit();
            this.Users.Add(user);
            SelectedUser = user;

            // When the list is already editable, editing of the new row is started explicitly.
            // Otherwise only the flag is switched on.
            if (EditMode)
            {
                StartEditingUser(SelectedUser);
            }
            else
            {
                EditMode = true;
            }

            this.RefreshCommandsCanExecute();
        }

        /// <summary>
        /// Calls all Validate methods for editing entity
        /// </summary>
        /// <param name="publish">True if there is notification needs to be shown</param>
        /// <returns>List of Validation Result elements</returns>
        public List<ValidationResult> Validate(bool publish, bool validateUserRoles)
        {
            List<ValidationResult> validationResult = new List<ValidationResult>();
            if (SelectedUser != null)
            {
                validationResult.AddRange(SelectedUser.Validate(true));
            }

            PublishUserNotifications(publish, validationResult);

            return validationResult;
        }

        #endregion
    }
}
