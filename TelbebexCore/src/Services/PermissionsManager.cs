/*
 * Answers permission queries for a user role, a user, or the active user by walking a permission's
 * parent chain until a stored role-permission value is found. It also forwards additions,
 * deletions and saves of those values to the users database service. The services it needs are
 * resolved from the Unity container only once the application database context is initialized;
 * until then every query returns true, and each query first retries that initialization. The
 * key-based overloads look the permission up by key and hand off to the permission-object
 * overloads. The single-key overload goes through the users service's active user.
 */
using Telbebex.Core.Events;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Prism.Events;
using Unity;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.Services
{
    internal class PermissionsManager : IPermissionsManager, IObfuscatable
    {
        #region Fields

        /// <summary>
        /// Indicates whether the database dependent services are initialized.
        /// </summary>
        private bool areDatabaseDependentServicesInitialized;

        /// <summary>
        /// The container
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// The users database service
        /// </summary>
        private IUsersDatabaseServiceBase usersDbService;

        /// <summary>
        /// The users service
        /// </summary>
        private IUsersService usersService;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PermissionsManager"/> class.
        /// </summary>
        public PermissionsManager(IUnityContainer container)
        {
            // The container is stored before the first initialization attempt because
            // TryInitDatabaseDependentServices resolves through it; if the context isn't ready
            // yet, the flag stays false and later calls retry.
            this.container = container;
            TryInitDatabaseDependentServices();
        }

        #region Properties

        /// <summary>
        /// <see cref="IPermissionsManager.this[IUserRole, string]"/>
        /// </summary>
        public bool this[IUserRole userRole, string permissionKey]
        {
            // Value unwraps the nullable result and throws InvalidOperationException when the
            // lookup yields null, which can happen only when the matched role-permission value or
            // the permission's default is null.
            get { return this.GetPermissionValue(userRole, permissionKey).Value; }
        }

        /// <summary>
        /// <see cref="IPermissionsManager.this[IUser, string]"/>
        /// </summary>
        public bool this[IUser user, string permissionKey]
        {
            // Same unwrapping as the role indexer, but over the role-permission values reachable
            // from the user.
            get { return this.GetPermissionValue(user, permissionKey).Value; }
        }

        /// <summary>
        /// <see cref="IPermissionsManager.this[string]"/>
        /// </summary>
        public bool this[string permissionKey]
        {
            // Checks the active user; with no active user, or with services not yet initialized,
            // it yields true.
            get { return this.GetPermissionValue(permissionKey).Value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// <see cref="IPermissionsManager.GetPermissionValue(IUserRole, IPermission, out IUserRolePermission)"/>
        /// </summary>
        public bool? GetPermissionValue(IUserRole userRole, IPermission permission, out IUserRolePermission userRolePermission)
        {
            // While the context isn't initialized, each call tries again; if that fails, the out
            // value is null and the permission counts as granted.
            if (!this.areDatabaseDependentServicesInitialized)
            {
                if (!TryInitDatabaseDependentServices())
                {
                    userRolePermission = null;
                    return true;
                }
            }

            // Walks from the requested permission up through its parents, and the first level that
            // has a stored value for this role decides. Example: with no entry for the permission
            // but an entry set to false for its parent, the second pass matches and returns false.
            IPermission localPermission = permission;
            while (localPermission != null)
            {
                // Matching uses the permissions database service's AreEqual rather than reference
                // equality, so permission objects loaded separately can still match.
                IPermissionsDatabaseService permissionsDbService = this.container.Resolve<IPermissionsDatabaseService>();
                userRolePermission = userRole.UserRolePermissions.FirstOrDefault(urp => permissionsDbService.AreEqual(urp.Permission, localPermission));
                if (userRolePermission != null)
                {
                    return userRolePermission.Value;
                }

                localPermission = localPermission.Parent;
            }

            // No level of the chain had a value, so the default of the originally requested
            // permission applies, not the default of any parent.
            userRolePermission = null;
            return permission.DefaultValue;
        }

        /// <summary>
        /// <see cref="IPermissionsManager.GetPermissionValue(IUser, IPermission, out IUserRolePermission)"/>
        /// </summary>
        public bool? GetPermissionValue(IUser user, IPermission permission, out IUserRolePermission userRolePermission)
        {
            // Same parent-chain lookup as the role overload, but searched in the role-permission
            // values reachable from the user.
            if (!this.areDatabaseDependentServicesInitialized)
            {
                if (!TryInitDatabaseDependentServices())
                {
                    userRolePermission = null;
                    return true;
                }
            }

            IPermission localPermission = permission;
            while (localPermission != null)
            {
                IPermissionsDatabaseService permissionsDbService = this.container.Resolve<IPermissionsDatabaseService>();
                userRolePermission = user.UserRolePermissions.FirstOrDefault(urp => permissionsDbService.AreEqual(urp.Permission, localPermission));
                if (userRolePermission != null)
                {
                    return userRolePermission.Value;
                }

                localPermission = localPermission.Parent;
            }

            userRolePermission = null;
            return permission.DefaultValue;
        }

        /// <summary>
        /// <see cref="IPermissionsManager.GetPermissionValue(IUserRole, string)"/>
        /// </summary>
        public bool? GetPermissionValue(IUserRole userRole, string permissionKey)
        {
            if (!this.areDatabaseDependentServicesInitialized)
            {
                if (!TryInitDatabaseDependentServices())
                {
                    return true;
                }
            }

            // An unknown key yields true rather than any permission default.
            IPermissionsDatabaseService permissionsDbService = this.container.Resolve<IPermissionsDatabaseService>();
            IPermission permission = permissionsDbService.GetPermission(permissionKey);
            if (permission != null)
            {
                IUserRolePermission userRolePermission;
                return GetPermissionValue(userRole, permission, out userRolePermission);
            }

            return true;
        }

        /// <summary>
        /// <see cref="IPermissionsManager.GetPermissionValue(IUser, string)"/>
        /// </summary>
        public bool? GetPermissionValue(IUser user, string permissionKey)
        {
            if (!this.areDatabaseDependentServicesInitialized)
            {
                if (!TryInitDatabaseDependentServices())
                {
                    return true;
                }
            }

            // Same key resolution as the role overload; an unknown key also yields true here.
            IPermissionsDatabaseService permissionsDbService = this.container.Resolve<IPermissionsDatabaseService>();
            IPermission permission = permissionsDbService.GetPermission(permissionKey);
            if (permission != null)
            {
                IUserRolePermission userRolePermission;
                return GetPermissionValue(user, permission, out userRolePermission);
            }

            return true;
        }

        /// <summary>
        /// <see cref="IPermissionsManager.GetPermissionValue(string)"/>
        /// </summary>
        public bool? GetPermissionValue(string permissionKey)
        {
            if (!this.areDatabaseDependentServicesInitialized)
            {
                if (!TryInitDatabaseDependentServices())
                {
                    return true;
                }
            }

            // With no logged-in user the answer is true; otherwise the active user's permissions
            // decide through the key-based user overload.
            if (this.usersService.ActiveUser != null)
            {
                // .Value unwraps the nullable result before it is returned again as nullable, so a
                // null from the user lookup throws here instead of being passed on.
                return GetPermissionValue(this.usersService.ActiveUser, permissionKey).Value;
            }

            return true;
        }

        /// <summary>
        /// <see cref="IPermissionsManager.AddPermissionValues(IEnumerable{IUserRolePermission})"/>
        /// </summary>
        public void AddPermissionValues(IEnumerable<IUserRolePermission> permissionValuesToAdd)
        {
            // Each value is passed separately to the users database service; SaveChanges is the
            // separate call that asks that service to save.
            foreach (IUserRolePermission permissionValueToAdd in permissionValuesToAdd)
            {
                AddPermissionValue(permissionValueToAdd);
            }
        }

        /// <summary>
        /// <see cref="IPermissionsManager.DeletePermissionValues(IEnumerable{IUserRolePermission})"/>
        /// </summary>
        public void DeletePermissionValues(IEnumerable<IUserRolePermission> permissionValuesToDelete)
        {
            foreach (IUserRolePermission permissionValueToDelete in permissionValuesToDelete)
            {
                DeletePermissionValue(permissionValueToDelete);
            }
        }

        /// <summary>
        /// <see cref="IPermissionsManager.SaveChanges"/>
        /// </summary>
        public void SaveChanges()
        {
            // usersDbService is assigned only by a successful initialization, so this call
            // requires the database context to have been ready at least once.
            this.usersDbService.SaveChanges();
        }

        /// <summary>
        /// <see cref="IPermissionsManager.Refresh"/>
        /// </summary>
        public void Refresh()
        {
            // If the context isn't ready, the previously resolved services and the initialized
            // flag are left unchanged.
            TryInitDatabaseDependentServices();
        }

        /// <summary>
        /// Initializes the services that depend on opened data base context.
        /// </summary>
        private bool TryInitDatabaseDependentServices()
        {
            // Resolved on every attempt so that the current context state is checked each time.
            IApplicationDatabaseService appDbService = this.container.Resolve<IApplicationDatabaseService>();
            if (appDbService.ContextInitialized())
            {
                this.usersDbService = this.container.Resolve<IUsersDatabaseServiceBase>();
                this.usersService = this.container.Resolve<IUsersService>();
                // The flag is set only after both services are resolved, and nothing here resets
                // it to false.
                this.areDatabaseDependentServicesInitialized = true;
                return true;
            }

            return false;
        }
        
        #endregion

        #region Utilities

        /// <summary>
        /// Adds the permission value.
        /// </summary>
        /// <param name="permissionValue">The permission value.</param>
        private void AddPermissionValue(IUserRolePermission permissionValue)
        {
            this.usersDbService.AddUserRolePermission(permissionValue);
        }

        /// <summary>
        /// Deletes the permission value.
        /// </summary>
        /// <param name="permissionValue">The permission value.</param>
        private void DeletePermissionValue(IUserRolePermission permissionValue)
        {
            this.usersDbService.DeleteUserRolePermission(permissionValue);
        }

        #endregion
    }
}
