namespace Telbebex.Core.Interfaces.Services
{
  using Telbebex.Core.Interfaces.Model;
  using System.Collections.Generic;

  /// <summary>
  /// Permissions manager.
  /// </summary>
    public interface IPermissionsManager
    {
    /// <summary>
    /// Gets the permission value with the specified user role.
    /// </summary>
    /// <value>
    /// The permission value.
    /// </value>
    /// <param name="userRole">The user role.</param>
    /// <param name="permissionKey">The permission key.</param>
    /// <returns>
    /// The specified user role.
    /// </returns>
    bool this[IUserRole userRole,
             string permissionKey]
    {
      // This returns a plain bool. If no entry exists, a fallback decides the value, such as
      // Permission.DefaultValue. Use GetPermissionValue to tell an explicit entry apart from a
      // fallback.
      get;
    }

    /// <summary>
    /// Gets the permission value with the specified user.
    /// </summary>
    /// <value>
    /// The permission value.
    /// </value>
    /// <param name="user">The user.</param>
    /// <param name="permissionKey">The permission key.</param>
    /// <returns>
    /// The specified user.
    /// </returns>
    bool this[IUser user,
             string permissionKey]
    {
      // User-level lookup. A user entry may differ from the entry of the user's role.
      get;
    }

    /// <summary>
    /// Gets the permission value with the specified permission key.
    /// </summary>
    /// <value>
    /// The permission value.
    /// </value>
    /// <param name="permissionKey">The permission key.</param>
    /// <returns>
    /// The specified permission key.
    /// </returns>
    bool this[string permissionKey]
    {
      // No user or role is given, so the lookup is resolved against an implicit current user.
      get;
    }

    /// <summary>
    /// Gets the value of the permission for the specified user role if exists; otherwise; null.
    /// </summary>
    /// <param name="userRole">The user role.</param>
    /// <param name="permission">The permission.</param>
    /// <param name="userRolePermission">The user role permission.</param>
    /// <returns>
    /// The permission value for the specified user role if exists; otherwise; null.
    /// </returns>
    bool? GetPermissionValue(IUserRole userRole,
                             IPermission permission,
                             out IUserRolePermission userRolePermission);

    /// <summary>
    /// Gets the value of the permission for the specified user if exists; otherwise; null.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <param name="permission">The permission.</param>
    /// <param name="userRolePermission">The user role permission.</param>
    /// <returns>
    /// The permission value for the specified user if exists; otherwise; null.
    /// </returns>
    bool? GetPermissionValue(IUser user,
                             IPermission permission,
                             out IUserRolePermission userRolePermission);

    /// <summary>
    /// Gets the value of the permission for the specified user role if exists; otherwise; null.
    /// </summary>
    /// <param name="userRole">The user role.</param>
    /// <param name="permissionKey">The permission key.</param>
    /// <returns>
    /// The permission value for the specified user role if exists; otherwise; null.
    /// </returns>
    bool? GetPermissionValue(IUserRole userRole,
                             string permissionKey);

    /// <summary>
    /// Gets the value of the permission for the specified user if exists; otherwise; null.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <param name="permissionKey">The permission key.</param>
    /// <returns>
    /// The permission value for the specified user if exists; otherwise; null.
    /// </returns>
    bool? GetPermissionValue(IUser user,
                             string permissionKey);

    /// <summary>
    /// Adds the specified permission values for user roles and users.
    /// </summary>
    /// <param name="permissionValuesToAdd">The permission values to add.</param>
    void AddPermissionValues(IEnumerable<IUserRolePermission> permissionValuesToAdd);

    /// <summary>
    /// Deletes the specified permission values for user roles and users.
    /// </summary>
    /// <param name="permissionValuesToDelete">The permission values to delete.</param>
    void DeletePermissionValues(IEnumerable<IUserRolePermission> permissionValuesToDelete);

    /// <summary>
    /// Saves the changes.
    /// </summary>
    void SaveChanges();

    /// <summary>
    /// Refreshes this instance.
    /// </summary>
    void Refresh();
  }
}
