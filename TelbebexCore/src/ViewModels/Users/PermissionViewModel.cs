/*
 * Shows one node of a permission checkbox tree, built on GroupViewModel<IPermission>. Each node
 * holds the shared IPermissionsHelper and asks it two things. The first is whether the tree edits
 * a single user or a role, which picks the database lookup for a child's starting check state and
 * the target of SetIsChecked. The second is whether the role is read only. CreateSubgroup gives
 * each child this node as parent plus the same helper and service, so one helper serves the whole
 * tree.
 */
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.ViewModels.Users;
using Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telbebex.Core.ViewModels.Users
{
    /// <summary>
    /// GroupViewModel.
    /// </summary>
    public class PermissionViewModel : GroupViewModel<IPermission>
    {
        /// <summary>
        /// Shared by every node of a tree; whether its User is null decides role mode or user mode
        /// for each lookup and write below.
        /// </summary>
        private IPermissionsHelper permissionsHelper;

        /// <summary>
        /// Initializes a new instance of <see cref="PermissionViewModel"/> class.
        /// </summary>
        /// <param name="group">IGroup.</param>
        /// <param name="container">IUnityContainer.</param>
        /// <param name="permissionsHelper">PermissionsTreeViewModel.</param>
        public PermissionViewModel(IUnityContainer container, IPermissionsHelper permissionsHelper, IPermissionsDatabaseService permissionsDbService, IPermission permission, bool isChecked, GroupViewModel<IPermission> parent = null)
            : base(container, permissionsDbService, permission, isChecked, parent)
        {
            this.permissionsHelper = permissionsHelper;
        }

        /// <summary>
        /// Gets the subgroups defined for this <see cref="GroupViewModel{T}"/>.
        /// </summary>
        public override ICollection<GroupViewModel<IPermission>> Subgroups
        {
            get
            {
                // A new collection, sorted by GroupOrder, is built on each get, so callers receive
                // an ordered copy and never InternalSubgroups itself.
                return new ObservableCollection<GroupViewModel<IPermission>>(InternalSubgroups.OrderBy(s => s.Group.GroupOrder));
            }
        }

        /// <summary>
        /// Gets true if user is read only or the control is disabled.
        /// </summary>
        public override bool IsReadOnly => permissionsHelper.UserRole.IsReadOnly || InheritedIsReadOnly;

        /// <summary>
        /// Settable, so a node can be pointed at a different helper after it is built; later
        /// lookups and writes then follow that helper's mode.
        /// </summary>
        public IPermissionsHelper PermissionsHelper
        {
            get { return permissionsHelper; }
            set { permissionsHelper = value; }
        }

        /// <summary>
        /// An "as" cast of the base service, so it yields null if the base holds a service that is
        /// not an IPermissionsDatabaseService.
        /// </summary>
        protected IPermissionsDatabaseService PermissionsDbService => GroupsService as IPermissionsDatabaseService;

        /// <summary>
        /// Creates a new subgroup.
        /// </summary>
        /// <param name="subgroup">The IPermission.</param>
        /// <returns>Returns newly created <see cref="GroupViewModel{IPermission}"/>.</returns>
        protected override GroupViewModel<IPermission> CreateSubgroup(IPermission subgroup)
        {
            bool isChecked;
            if (permissionsHelper.User == null)
            {
                // A null subgroup counts as checked without a database call; otherwise the stored
                // state for the helper's role is read.
                isChecked = subgroup == null || PermissionsDbService.GetIsChecked(subgroup, permissionsHelper.UserRole);
            }
            else
            {
                // In user mode the same null rule holds, but the state is read for the helper's
                // User instead of the role.
                isChecked = subgroup == null || PermissionsDbService.GetIsCheckedByUser(subgroup, permissionsHelper.User);
            }

            // The child gets this node as parent and the same helper and service, so it repeats
            // this logic for its own children.
            return new PermissionViewModel(Container, permissionsHelper, PermissionsDbService, subgroup, isChecked, this);
        }

        protected override void SetIsChecked(IPermission currGroup, bool value)
        {
            // Both this node and the shared helper are flagged as changed before the write,
            // whichever mode is active.
            this.IsChanged = true;
            this.permissionsHelper.IsChanged = true;
            // The mode is read at call time, so a node built in role mode writes to the user once
            // the helper's User has been set.
            if (permissionsHelper.User == null)
            {
                PermissionsDbService.SetIsChecked(currGroup, permissionsHelper.UserRole, value);
            }
            else
            {
                PermissionsDbService.SetIsChecked(currGroup, permissionsHelper.User, value);
            }
        }
    }
}
