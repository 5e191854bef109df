using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.Interfaces.DatabaseServices
{
  /// <summary>
  /// Permissions database service.
  /// </summary>
  public interface IPermissionsDatabaseService : ICheckableGroupsDatabaseService<IPermission>
  {
    /// <summary>
    /// Gets the permission by key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>The permission.</returns>
    IPermission GetPermission(string key);

    /// <summary>
    /// Sets the value of the permission for the specified user role.
    /// </summary>
    /// <param name="permission">The permission.</param>
    /// <param name="userRole">The user role.</param>
    /// <param name="value">The value.</param>
    void SetIsChecked(IPermission permission, IUserRole userRole, bool value);

    /// <summary>
    /// Gets the value of the permission for the specified user role.
    /// </summary>
    /// <param name="permission">The permission.</param>
    /// <param name="userRole">The user role.</param>
    /// <returns>
    /// The permission value for the specified user role.
    /// </returns>
    bool GetIsChecked(IPermission permission, IUserRole userRole);

    /// <summary>
    /// Gets the value of the permission for the specified user.
    /// </summary>
    /// <param name="permission">The permission.</param>
    /// <param name="user">The user.</param>
    /// <returns>
    /// The permission value for the specified user.
    /// </returns>
    bool GetIsCheckedByUser(IPermission permission, IUser user);

    /// <summary>
    /// Sets the value of the permission for the specified user.
    /// </summary>
    /// <param name="permission">The permission.</param>
    /// <param name="user">The user.</param>
    /// <param name="value">The value.</param>
    void SetIsChecked(IPermission permission, IUser user, bool value);

    /// <summary>
    /// Checks if user has permission.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="user">the user.</param>
    /// <returns>
    /// true if user has permission
    /// </returns>
    bool CheckIfUserHasPermission(string key, IUser user);
    }
}
