/*
 * Serves as the root of a permission tree and as the IPermissionsHelper shared by every
 * PermissionViewModel node it creates. With User null the tree works on the role in UserRole; with
 * User set it reads the user's check states. CreateGroup builds nodes and passes this tree as
 * their helper, and the nodes then build their own children. SaveChanges runs the base save and
 * then publishes either a role or a user change event through the event aggregator, whichever
 * matches the mode. SetUser switches the mode and drops the cached Permissions list so it is built
 * again on the next read.
 */
using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Validation;
using Telbebex.Prism.Events;
using Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Telbebex.Core.ViewModels.Users
{
    /// <summary>
    /// PermissionsTreeViewModel.
    /// </summary>
    public class PermissionsTreeViewModel : GroupsTreeViewModel<IPermission>, IPermissionsHelper
    {
        private UserBaseViewModel userViewModel;
        private IUser user;
        private UserRolePermissionsChangedEvent userRolePermissionsChangedEvent;
        private UserPermissionsChangedEvent userPermissionsChangedEvent;
        /// <summary>
        /// Holds only the root node; built on first read and cleared by SetUser.
        /// </summary>
        private ObservableCollection<PermissionViewModel> permissions;
        private IUserRole userRole;

        /// <summary>
        /// Initializes a new instance of <see cref="PermissionsTreeViewModel"/> class.
        /// </summary>
        /// <param name="container">IUnityContainer.</param>
        /// <param name="permissionsDbService">IPermissionsDatabaseService.</param>
        /// <param name="user">UserBaseViewModel.</param>
        public PermissionsTreeViewModel(IUnityContainer container, IUserRole userRole, IPermissionsDatabaseService permissionsDbService, UserBaseViewModel user = null)
            : base(container, permissionsDbService)
        {
            this.userRole = userRole;
            this.userViewModel = user;
            // When a user view model is given, the tree starts in user mode with that view model's
            // User; otherwise User stays null and role mode applies.
            if (userViewModel != null)
            {
                this.User = userViewModel.User;
            }

            this.RootGroup.IsExpanded = true;
            // Both events are resolved whatever the mode, because SaveChanges picks one by looking
            // at User at save time.
            this.userRolePermissionsChangedEvent = container.Resolve<IEventAggregator>().GetEvent<UserRolePermissionsChangedEvent>();
            this.userPermissionsChangedEvent = container.Resolve<IEventAggregator>().GetEvent<UserPermissionsChangedEvent>();
        }

        /// <summary>
        /// Role-only tree. Both events are resolved, so SaveChanges can also run here after a user
        /// is set with SetUser.
        /// </summary>
        public PermissionsTreeViewModel(IUnityContainer container, GroupViewModel<IUserRole> userRole, IPermissionsDatabaseService permissionsDbService) : base(container, permissionsDbService)
        {
            // Only the role inside the wrapper is kept; no user view model is stored and User
            // stays null, so this tree starts in role mode.
            this.userRole = userRole.Group;
            this.userRolePermissionsChangedEvent = container.Resolve<IEventAggregator>().GetEvent<UserRolePermissionsChangedEvent>();
            this.userPermissionsChangedEvent = container.Resolve<IEventAggregator>().GetEvent<UserPermissionsChangedEvent>();
        }

        /// <summary>
        /// Gets user permissions.
        /// </summary>
        public virtual IList<PermissionViewModel> Permissions
        {
            get
            {
                if (permissions == null)
                {
                    // Wraps the root in a one-item collection; the "as" cast puts a null item in
                    // the list if the root is not a PermissionViewModel.
                    permissions = new ObservableCollection<PermissionViewModel> { RootGroup as PermissionViewModel };
                }

                return permissions;
            }
        }

        protected IPermissionsDatabaseService PermissionDbService => GroupsService as IPermissionsDatabaseService;

        public IUserRole UserRole
        {
            get { return userRole; }
            set
            {
                // Setting the same reference again returns early, so no change notice is raised.
                if (userRole == value)
                {
                    return;
                }

                userRole = value;
                OnPropertyChanged(nameof(UserRole));
            }
        }

        public IUser User
        {
            get { return this.user; }
            set
            {
                // Same early return as UserRole; only a different reference raises the notice.
                if (this.user == value)
                {
                    return;
                }

                this.user = value;
                this.OnPropertyChanged(nameof(this.User));
            }
        }

        public UserBaseViewModel UserViewModel
        {
            get { return this.userViewModel; }
            set
            {
                if (this.user == value)
                {
                    return;
                }

                this.userViewModel = value;
                this.OnPropertyChanged(nameof(this.UserViewModel));
            }
        }

        /// <summary>
        /// Creates a new subgroup.
        /// </summary>
        /// <param name="group">The IPermission.</param>
        /// <param name="parent">The parent <see cref="GroupViewModel{IPermission}"/>.</param>
        /// <returns>Returns newly created <see cref="GroupViewModel{IPermission}"/>.</returns>
        protected override GroupViewModel<IPermission> CreateGroup(IPermission group, GroupViewModel<IPermission> parent)
        {
            bool isChecked;
            if (user == null)
            {
                // Uses the same rule as PermissionViewModel.CreateSubgroup: a null group counts as
                // checked, and otherwise the stored state of the role or the user is read,
                // depending on the private user field.
                isChecked = group == null || PermissionDbService.GetIsChecked(group, UserRole);
            }
            else
            {
                isChecked = group == null || PermissionDbService.GetIsCheckedByUser(group, User);
            }

            // Passing this tree as the helper gives every node the tree's mode and role.
            return new PermissionViewModel(Container, this, PermissionDbService, group, isChecked, parent);
        }

        public override void SaveChanges()
        {
            // The base save runs first; the event afterwards names the role or user whose
            // permissions were saved, chosen by whether User is null at this moment.
            base.SaveChanges();
            if (User == null)
            {
                this.userRolePermissionsChangedEvent.Publish(UserRole);
            }
            else
            {
                this.userPermissionsChangedEvent.Publish(User);
            }
        }

        public void SetUser(IUser newUser)
        {
            // Switching User changes the mode for nodes created later and for SetIsChecked on
            // existing nodes, but existing nodes keep the check state they were built with;
            // clearing permissions makes the next read wrap RootGroup afresh.
            User = newUser;
            permissions = null;
            OnPropertyChanged(nameof(Permissions));
        }
    }
}
