namespace Telbebex.Core.Interfaces.UI
{
    using Model;
    using ViewModels;
    using ViewModels.Users;

    /// <summary>
    /// Interface for UserHelper.
    /// </summary>
    public interface IUserHelper
    {
        /// <summary>
        /// Gets the user roles.
        /// </summary>
        /// <value>
        /// The user roles.
        /// </value>
        GroupsTreeViewModel<IUserRole> GroupsViewModel { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is only one administrator.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is only one administrator; otherwise, <c>false</c>.
        /// </value>
        bool IsOnlyOneAdministrator { get; }

        /// <summary>
        /// Returns a value indicating whether the specified user role contains users.
        /// </summary>
        /// <param name="userRoleViewModel">The user role view model.</param>
        /// <returns>A value indicating whether the specified user role contains users.</returns>
        bool ContainsUsers(GroupViewModel<IUserRole> userRoleViewModel);

        /// <summary>
        /// Checks for duplicates.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>User duplicate result.</returns>
        bool CheckForDuplicates(UserBaseViewModel user);
    }
}
