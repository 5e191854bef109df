namespace Telbebex.Core.Interfaces.UI
{
    using Model;

    /// <summary>
    /// Interface for PermissionsHelper.
    /// </summary>
    public interface IPermissionsHelper
    {
        /// <summary>
        /// Gets or sets the value indicating whether a permission is changed.
        /// </summary>
        bool IsChanged { get; set; }

        /// <summary>
        /// Gets the UserRole.
        /// </summary>
        /// <value>
        /// The UserRole.
        /// </value>
        IUserRole UserRole { get; }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <value>The user.</value>
        IUser User { get; }
    }
}
