namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  /// <summary>
  /// Users database services.
  /// </summary>
  public interface IUsersDatabaseServiceBase : IGroupsDatabaseService<IUserRole>
  {
    /// <summary>
    /// Adds a new user to database context.
    /// </summary>
    /// <param name="user">The user.</param>
    void AddUser(IUser user);

    /// <summary>
    /// Deletes the user.
    /// </summary>
    /// <param name="user">The user.</param>
    void DeleteUser(IUser user);

    /// <summary>
    /// Gets all users.
    /// </summary>
    /// <returns>List with users.</returns>
    IEnumerable<IUser> GetUsers();

    /// <summary>
    /// Gets all users without auditor.
    /// </summary>
    /// <returns>
    /// Collection of all users without auditor.
    /// </returns>
    IEnumerable<IUser> GetUsersWithoutAuditor();

    /// <summary>
    /// Gets the user by name.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <returns>
    /// Specified user.
    /// </returns>
    IUser GetUserByName(string userName);

    /// <summary>
    /// Gets the user by token.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <returns>the user.</returns>
    Task<IUser> GetUserByToken(string token);

    /// <summary>
    /// Gets the default user.
    /// </summary>
    /// <returns>
    /// User.
    /// </returns>
    IUser GetDefaultUser();

    /// <summary>
    /// Gets all administrators for a User Control, except the default value.
    /// </summary>
    /// <returns>User List.</returns>
    IEnumerable<IUser> GetAllAdministratorsExceptDefault();

    /// <summary>
    /// Administrators the user role.
    /// </summary>
    /// <returns>Administrator user role.</returns>
    IUserRole GetAdministratorsRole();

    /// <summary>
    /// Gets all users except the default administrator value.
    /// </summary>
    /// <returns>Collection of all users.</returns>
    IEnumerable<IUser> GetUsersExceptDefault();

    /// <summary>
    /// Gets all users except the default administrator value asynchronously.
    /// </summary>
    /// <returns>Task which returns all users.</returns>
    Task<IEnumerable<IUser>> GetUsersExceptDefaultAsync();

    /// <summary>
    /// Gets the user.
    /// </summary>
    /// <param name="identifier">The identifier.</param>
    /// <returns>
    /// User by specified identifier.
    /// </returns>
    IUser GetUser(int identifier);

    /// <summary>
    /// Gets the user identifier.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <returns>User identifier.</returns>
    int GetUserIdentifier(IUser user);

    /// <summary>
    /// Gets the users count.
    /// </summary>
    /// <param name="isShowDeletedUsers">if set to <c>true</c> [is show deleted users].</param>
    /// <returns>
    /// Count of users in the current data model service.
    /// </returns>
    int GetUsersCount(bool isShowDeletedUsers = false);

    /// <summary>
    /// Checks for duplicates.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="user">The user.</param>
    /// <returns>
    ///   <c>True</c> if has duplicates; otherwise; <c>False</c>.
    /// </returns>
    bool CheckForDuplicates(string userName, IUser user);

    /// <summary>
    /// Checks if the user has operations.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <returns>
    /// <c>true</c> if user has operations; otherwise; <c>false</c>
    /// </returns>
    bool UserHasOperations(IUser user);

    /// <summary>
    /// Gets the user in current database context.
    /// </summary>
    /// <param name="user">The single context user.</param>
    /// <returns>The user from current database context.</returns>
    IUser GetContextUser(IUser user);

    /// <summary>
    /// Gets all users except auditor.
    /// </summary>
    /// <returns>All users except auditor.</returns>
    IEnumerable<IUser> GetUsersExceptAuditor();

    /// <summary>
    /// Gets all active and inactive users except auditor.
    /// </summary>
    /// <returns>All users except auditor.</returns>
    IEnumerable<IUser> GetActiveAndInactiveUsersExceptAuditor();

    /// <summary>
    /// Gets all owners.
    /// </summary>
    /// <returns>All owners.</returns>
    IEnumerable<IUser> GetAllOwners();

    /// <summary>
    /// Checks if the user is owner.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <returns>Checks if the user is owner.</returns>
    bool CheckIfUserIsOwner(IUser user);

    /// <summary>
    /// Adds the user role permission.
    /// </summary>
    /// <param name="userRolePermission">The user role permission.</param>
    void AddUserRolePermission(IUserRolePermission userRolePermission);

    /// <summary>
    /// Deletes the user role permission.
    /// </summary>
    /// <param name="userRolePermission">The user role permission.</param>
    void DeleteUserRolePermission(IUserRolePermission userRolePermission);

    /// <summary>
    /// Gets all user roles.
    /// </summary>
    /// <returns>All user roles.</returns>
    IEnumerable<IUserRole> GetUserRoles();

    /// <summary>
    /// Determines whether the specified first user is equal.
    /// </summary>
    /// <param name="firstUser">The first user.</param>
    /// <param name="secondUser">The second user.</param>
    /// <returns>
    /// <c>True</c> if the specified user are equal; otherwise, <c>False</c>.
    /// </returns>
    bool AreUsersEqual(IUser firstUser, IUser secondUser);

    /// <summary>
    /// Saves the changes regular asynchronously.
    /// </summary>
    /// <returns>No return value.</returns>
    Task SaveChangesRegularAsync();
  }
}
