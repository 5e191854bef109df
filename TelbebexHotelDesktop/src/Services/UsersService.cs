using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Services;
using Telbebex.Framework.Configuration.ViewModels;
using Telbebex.Framework.Configuration.Views;
using Telbebex.Framework.Core.Interfaces.Services;
using Unity;

namespace Telbebex.Hotel.Desktop.Services
{
    /// <summary>
    /// The program's users service: log-in of the desk users and of the mobile app's users.
    /// </summary>
    public class UsersService : UsersServiceBase
    {
        public UsersService(IUnityContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        private IUsersDatabaseServiceBase UsersDbService => this.Container.Resolve<IUsersDatabaseServiceBase>();

        /// <summary>
        /// Checks the user's password and status; on success the user becomes the active user.
        /// </summary>
        public override LoginError ValidateLogIn(ref IUser user, string password, out string message)
        {
            LoginError result = this.ValidateExternalLogin(ref user, password);
            // The message is empty on success and otherwise the same for every kind of failure.
            message = result == LoginError.NoError ? string.Empty : Translator.GetString("strInvalidNameOrPassword");
            if (result == LoginError.NoError)
            {
                // Only this method sets the active user; ValidateExternalLogin alone never does.
                this.ActiveUser = user;
            }

            return result;
        }

        /// <summary>
        /// Checks the user's password and status without changing the active user.
        /// </summary>
        public override LoginError ValidateExternalLogin(ref IUser user, string password)
        {
            if (user == null)
            {
                return LoginError.PasswordOrUserIncorrect;
            }

            // Replaces the caller's user with the context's instance through ref, even on failure,
            // when it may become null. Status and password are checked on that instance.
            user = this.UsersDbService.GetContextUser(user);
            // A missing user, a missing or non-active status and a wrong password all return the
            // same error.
            if (user == null || user.Status == null || user.Status.Identifier != UserStatus.Active || !this.IsPasswordValid(user, password))
            {
                return LoginError.PasswordOrUserIncorrect;
            }

            return LoginError.NoError;
        }

        /// <summary>
        /// Shows the log-in page as a dialog; with enforced log-in the user can leave only by logging in or exiting.
        /// </summary>
        public override bool OpenLoginWindow(bool enforceLogin)
        {
            // The view model is disposed after ShowDialog returns.
            using (var viewModel = new UserLogInViewModel(this.Container))
            {
                viewModel.UsersData.EnforceLogin = enforceLogin;
                viewModel.View = new UserLogInView { DataContext = viewModel };
                return this.Container.Resolve<IDialogWindowManagerService>().ShowDialog(viewModel);
            }
        }

        public override void Login()
        {
            this.OpenLoginWindow(true);
        }

        /// <summary>
        /// The auditor is the user that the users list leaves out as such.
        /// </summary>
        public override bool CheckIfUserIsAuditor(int? userID = null)
        {
            int? identifier = userID ?? this.ActiveUser?.UserId;
            // An id counts as auditor when it is absent from the list without the auditor. With no
            // id and no active user, the result is false.
            return identifier.HasValue && !this.UsersDbService.GetUsersWithoutAuditor().Any(u => u.UserId == identifier.Value);
        }

        public override async Task UpdateToken(IUser user, string token)
        {
            user.Token = token;
            await this.UsersDbService.SaveChangesAsync();
        }

        public override async Task<bool> IsTokenAvailable(string token)
        {
            // A null or empty token returns false without a database lookup.
            return !string.IsNullOrEmpty(token) && await this.UsersDbService.GetUserByToken(token) != null;
        }
    }
}
