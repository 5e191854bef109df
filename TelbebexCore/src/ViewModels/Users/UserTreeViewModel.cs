namespace Telbebex.Core.ViewModels.Users
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Telbebex.Core.Common;
    using Telbebex.Core.Infrastructure;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Interfaces.Services;
    using Telbebex.Core.Interfaces.UI;
    using Unity;

    /// <summary>
    /// Represents the viewmodel for a user treeview item.
    /// </summary>
    public class UserTreeViewModel : BaseViewModel, ITreeViewItem
    {
        private string name;
        protected IUserRole userRole;
        private bool isSelected;
        private UserBaseViewModel user;
        protected ObservableCollection<UserTreeViewModel> users;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserTreeViewModel"/> class
        /// as a user role.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="userRole">The userRole.</param>
        /// <param name="userHelper">The user treeview helper.</param>
        public UserTreeViewModel(
            IUnityContainer container, IUserRole userRole, IUserHelper userHelper)
        {
            // A role node gets its name from the UserRole setter, which calls Initialize while
            // User is still null; assigning User before UserRole would treat the node as a user
            // instead.
            this.Container = container;
            this.UserRole = userRole;
            this.UserHelper = userHelper;

            // Only role nodes start expanded, so each role's users show without a click.
            this.IsExpanded = true;

            this.UsersService = container.Resolve<IUsersService>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserTreeViewModel"/> class
        /// as a user.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="user">The user.</param>
        /// <param name="userHelper">The user treeview helper.</param>
        public UserTreeViewModel(IUnityContainer container, UserBaseViewModel user, IUserHelper userHelper)
        {
            this.Container = container;
            // Setting User calls Initialize, which copies the name and the selected role from the
            // user details; it also assigns UserRole, but the tree is not rebuilt because this
            // node is not a root.
            this.User = user;
            this.UserHelper = userHelper;

            this.UsersService = container.Resolve<IUsersService>();
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get => this.name;
            set
            {
                // Returning early skips the change notification when the value is the same.
                if (name == value)
                {
                    return;
                }

                this.name = value;
                this.OnPropertyChanged(nameof(this.Name));
            }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public int UserId { get; }

        /// <summary>
        /// Gets a value indicating whether this item is root.
        /// </summary>
        public bool IsRoot => this.User == null;

        /// <summary>
        /// Gets or sets a value indicating whether this item is selected.
        /// </summary>
        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                // Unlike the other setters, this always raises the notification, even when the
                // value has not changed.
                this.isSelected = value;
                this.OnPropertyChanged(nameof(this.IsSelected));
            }
        }

        /// <summary>
        /// Gets or sets the user role.
        /// </summary>
        public IUserRole UserRole
        {
            get => this.userRole;
            set
            {
                if (this.userRole == value)
                {
                    return;
                }

                this.userRole = value;
                this.OnPropertyChanged(nameof(this.UserRole));

                // Only a role node takes its name from the role; a user node takes its role from
                // its user and keeps its own name.
                if (this.IsRoot)
                {
                    this.Initialize();
                }
            }
        }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        public UserBaseViewModel User
        {
            get => this.user;
            set
            {
                if (this.user == value)
                {
                    return;
                }

                this.user = value;
                this.OnPropertyChanged(nameof(this.User));

                this.Initialize();
            }
        }

        /// <summary>
        /// Gets users.
        /// </summary>
        public ObservableCollection<UserTreeViewModel> Users
        {
            get
            {
                // Children are built once on first read and only for role nodes; a user node
                // returns null here, not an empty collection.
                if (this.users == null && this.IsRoot)
                {
                    this.users = new ObservableCollection<UserTreeViewModel>();
                    // InitializeUsers fills the field directly, so the field must already hold an
                    // empty collection before the call.
                    this.InitializeUsers();

                    // The filled list is replaced by a sorted copy; items added by InitializeUsers
                    // are not kept in their insertion order.
                    this.users = new ObservableCollection<UserTreeViewModel>(
                        this.users.OrderBy(u => u.User.UserDetails.Name));
                }

                return this.users;
            }
        }

        /// <summary>
        /// Gets a value indicating whether user can edit selected users.
        /// </summary>
        public bool CanEditUsers
        {
            get
            {
                // A user node can always be edited when it is new or when it is the signed-in
                // user.
                if (!this.IsRoot && (this.user.IsNew || this.User.User.UserId == this.UsersService.ActiveUser.UserId))
                {
                    return true;
                }

                // A lower Level counts as a higher rank: for example, an active user at level 1
                // may edit a role at level 2 but not the reverse; a node without a role is never
                // editable on this path.
                return this.UserRole != null && this.UsersService.ActiveUser.UserRole.Level <= this.UserRole.Level;
            }
        }

        /// <summary>
        /// Gets a value indicating whether user can edit selected users permissions.
        /// </summary>
        public bool CanEditPermissions
        {
            get
            {
                // An active user at Administrator level always gets false here, before the level
                // comparison is reached.
                if (this.UsersService.ActiveUser.UserRole.Level == Common.UserRole.Administrator)
                {
                    return false;
                }

                // This reads UserRole without a null check, so it relies on a role being set on
                // this node.
                return this.UsersService.ActiveUser.UserRole.Level <= this.UserRole.Level;
            }
        }

        /// <summary>
        /// Gets or sets the tree view helper.
        /// </summary>
        public IUserHelper UserHelper
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        public ITreeViewItem Parent { get; set; }

        /// <summary>
        /// Gets the subgroups.
        /// </summary>
        public IList<ITreeViewItem> Subgroups => null;

        /// <summary>
        /// Gets or sets the users service.
        /// </summary>
        protected IUsersService UsersService { get; set; }

        /// <summary>
        /// Gets a value indicating whether this isntance is inheritable.
        /// </summary>
        public bool IsDirectlyInheritable => true;

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Gets a value indicating whether this instance is draggable.
        /// </summary>
        public bool IsDraggable => false;

        /// <summary>
        /// Gets a value indicating whether this tree item is expanded.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Gets the logical tree index of this instance.
        /// </summary>
        public int Index => 0;

        /// <summary>
        /// Initializes users.
        /// </summary>
        public virtual void InitializeUsers()
        {
            // Only users with Active status are listed; users with any other status are left out
            // of the tree.
            foreach (var user in this.userRole.Users.Where(u => u.Status.Identifier == UserStatus.Active))
            {
                this.users.Add(new UserTreeViewModel(
                    this.Container, new UserBaseViewModel(user, this.UserHelper, this.Container), this.UserHelper));
            }
        }

        /// <summary>
        /// Refreshes the node's name, and for a user node also its role and children, after User or
        /// UserRole changes.
        /// </summary>
        private void Initialize()
        {
            if (this.IsRoot)
            {
                this.Name = this.UserRole.Name;
                return;
            }

            this.Name = this.User.Name;
            this.UserRole = this.User.UserDetails.SelectedUserRole;
            // Clearing the field lets Users rebuild on the next read, but only for role nodes.
            this.users = null;
        }
    }
}
