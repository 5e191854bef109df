namespace Telbebex.Core.Interfaces.Services
{
    using System.Threading.Tasks;
    using Telbebex.Core.Common;
    using Model;

    /// <summary>
    /// IUsersService Interface.
    /// </summary>
    public interface IUsersService
    {
        /// <summary>
        /// Gets or sets the active user.
        /// </summary>
        /// <value>
        /// The active user.
        /// </value>
        IUser ActiveUser { get; set; }

        /// <summary>
        /// Check if a password is valid.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns>A value indicating whether the password is valid.</returns>
        bool IsPasswordValid(IUser user, string password);

        /// <summary>
        /// Validates the log in.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="message">The message.</param>
        /// <returns>Login result.</returns>
        LoginError ValidateLogIn(ref IUser user, string password, out string message);

        /// <summary>
        /// Validates the external login.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns>Login result.</returns>
        LoginError ValidateExternalLogin(ref IUser user, string password);

        /// <summary>
        /// Open login window.
        /// </summary>
        /// <param name="enforceLogin">if set to <c>true</c> [enforce login].</param>
        /// <returns>Value indicating whether operatation was successfully.</returns>
        bool OpenLoginWindow(bool enforceLogin);

        /// <summary>
        /// Logs the user in.
        /// </summary>
        void Login();

        /// <summary>
        /// Returns a value indicating whether the user has auditor permission.
        /// </summary>
        /// <param name="userID">The user ID.</param>
        /// <returns>A value indicating whether the user has auditor permission.</returns>
        bool CheckIfUserIsAuditor(int? userID = null);

        /// <summary>
        /// Stores the given token for the user. The returned task must be awaited before code
        /// relies on the new token, since the update may still be running when the method returns.
        /// </summary>
        Task UpdateToken(IUser user, string token);

        /// <summary>
        /// Asynchronously reports whether the given token is available. The answer reflects the
        /// moment of the check, so callers that check and then call UpdateToken should await each
        /// step in order rather than start them together.
        /// </summary>
        Task<bool> IsTokenAvailable(string token);
    }
}
