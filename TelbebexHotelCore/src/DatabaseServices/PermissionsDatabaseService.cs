using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Models;
using Telbebex.Hotel.Core.DataContext;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The permissions tree (read only) and the values of its permissions for roles and users.
    /// </summary>
    public class PermissionsDatabaseService : DatabaseServiceBase, IPermissionsDatabaseService
    {
        /// <summary>
        /// The context the permissions tree was read from.
        /// </summary>
        private IDataContext loadedContext;

        public PermissionsDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public bool IsDirectlyInheritable => false;

        public bool IsReadOnly => true;

        public bool IsDraggable => false;

        public IPermission GetPermission(string key)
        {
            return this.GetPermissions().FirstOrDefault(p => p.Key == key);
        }

        public void SetIsChecked(IPermission permission, IUserRole userRole, bool value)
        {
            this.SetValue(userRole.UserRolePermissions, permission, value, () => new UserRolePermission { UserRole = (UserRole)userRole, UserRoleId = userRole.UserRoleId });
        }

        public bool GetIsChecked(IPermission permission, IUserRole userRole)
        {
            return this.GetValue(userRole.UserRolePermissions, permission);
        }

        public bool GetIsCheckedByUser(IPermission permission, IUser user)
        {
            return this.GetValue(user.UserRolePermissions, permission);
        }

        public void SetIsChecked(IPermission permission, IUser user, bool value)
        {
            this.SetValue(user.UserRolePermissions, permission, value, () => new UserRolePermission { User = (User)user, UserId = user.UserId });
        }

        public bool CheckIfUserHasPermission(string key, IUser user)
        {
            throw new NotSupportedException();
        }

        public IPermission CreateGroup()
        {
            throw new NotSupportedException("The permissions tree is read only.");
        }

        public void AddGroup(IPermission group)
        {
            throw new NotSupportedException("The permissions tree is read only.");
        }

        public void DeleteGroup(IPermission group)
        {
            throw new NotSupportedException("The permissions tree is read only.");
        }

        public IPermission GetRootGroup()
        {
            return this.GetPermissions().FirstOrDefault(p => p.ParentId == null);
        }

        public IEnumerable<IPermission> GetAllGroups()
        {
            return this.GetPermissions().ToList();
        }

        public Task<IEnumerable<IPermission>> GetAllGroupsAsync()
        {
            throw new NotSupportedException();
        }

        public bool AreEqual(IPermission firstGroup, IPermission secondGroup)
        {
            // Unsaved permissions (id 0) are equal only to themselves.
            return ReferenceEquals(firstGroup, secondGroup)
                || (firstGroup != null && secondGroup != null && firstGroup.PermissionId != 0 && firstGroup.PermissionId == secondGroup.PermissionId);
        }

        public IPermission GetContextGroup(IPermission group)
        {
            return group == null ? null : this.Context.Set<Permission>().Find(group.PermissionId);
        }

        /// <summary>
        /// Gets the permissions of the context. Parent is not loaded on demand, so the whole tree
        /// is read once and the context links every permission to its parent.
        /// </summary>
        private ICollection<Permission> GetPermissions()
        {
            if (this.loadedContext != this.Context)
            {
                this.Context.Set<Permission>().Load();
                this.loadedContext = this.Context;
            }

            return this.Context.Set<Permission>().Local;
        }

        /// <summary>
        /// Gets the value of the permission among the given values: the nearest own value up the
        /// permission tree, else the permission's default (the rule of the permissions manager).
        /// </summary>
        private bool GetValue(IEnumerable<IUserRolePermission> values, IPermission permission)
        {
            for (IPermission current = permission; current != null; current = current.Parent)
            {
                IUserRolePermission own = values.FirstOrDefault(v => this.AreEqual(v.Permission, current));
                if (own != null)
                {
                    return own.Value;
                }
            }

            return permission.DefaultValue;
        }

        /// <summary>
        /// Sets the own value of the permission among the given values, adding one made by
        /// <paramref name="create"/> (for a role or a user) when there is none.
        /// </summary>
        private void SetValue(IEnumerable<IUserRolePermission> values, IPermission permission, bool value, Func<UserRolePermission> create)
        {
            IUserRolePermission own = values.FirstOrDefault(v => this.AreEqual(v.Permission, permission));
            if (own != null)
            {
                own.Value = value;
                return;
            }

            UserRolePermission added = create();
            added.Permission = (Permission)permission;
            added.PermissionId = permission.PermissionId;
            added.Value = value;
            this.CreateService<IUsersDatabaseServiceBase>().AddUserRolePermission(added);
        }
    }
}
