/*
 * Holds the active user for derived user services and announces each change through the event
 * aggregator before running an overridable hook. Log-in, auditor checks and token handling are
 * left to derived classes. Password checking is a direct comparison with the user's stored
 * password.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Events;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Prism.Events;
using Unity;
using System.Threading.Tasks;

namespace Telbebex.Core.Services
{
    public abstract class UsersServiceBase : IUsersService, IObfuscatable
    {
        #region Fields

        private IUnityContainer container;
        private IUser activeUser;
        
        #endregion

        #region Propeties

        protected IUnityContainer Container
        {
            get
            {
                return this.container;
            }
        }

        /// <summary>
        /// <see cref="IUsersService.ActiveUser"/>
        /// </summary>
        public IUser ActiveUser
        {
            get
            {
                return this.activeUser;
            }

            set
            {
                // The change is skipped only when the current user is non-null and equal to the
                // new one, so setting null while already null still publishes the event.
                if (this.activeUser != null && this.activeUser.Equals(value))
                {
                    return;
                }

                this.activeUser = value;
                // Subscribers receive the new user, possibly null, before OnActiveUserChanged runs
                // in the derived class.
                this.container.Resolve<IEventAggregator>().GetEvent<ActiveUserChangedEvent>().Publish(value);
                OnActiveUserChanged();
            }
        }

        #endregion

        #region Constructors

        protected UsersServiceBase(IUnityContainer container)
        {
            this.container = container;
        }

        #endregion

        /// <summary>
        /// <see cref="IUsersService.ValidateLogIn(ref IUser, string, out string)"/>
        /// </summary>
        public abstract LoginError ValidateLogIn(ref IUser user, string password, out string message);

        /// <summary>
        /// Like ValidateLogIn but without the out message.
        /// </summary>
        public abstract LoginError ValidateExternalLogin(ref IUser user, string password);

        public abstract bool OpenLoginWindow(bool enforceLogin);

        public abstract void Login();

        public abstract bool CheckIfUserIsAuditor(int? userID = null);

        /// <summary>
        /// <see cref="IUsersService.IsPasswordValid(IUser, string)"/>
        /// </summary>
        public bool IsPasswordValid(IUser user, string password)
        {
            // An empty stored password accepts only null or empty input; otherwise the comparison
            // is exact and case-sensitive, so a stored Abc rejects abc.
            if (string.IsNullOrEmpty(user.Password))
            {
                return string.IsNullOrEmpty(password);
            }

            return user.Password == password;
        }

        /// <summary>
        /// Called when the active user is changed.
        /// </summary>
        protected virtual void OnActiveUserChanged()
        {
        }

        /// <summary>
        /// The token members are asynchronous; derived classes decide how tokens are stored and
        /// looked up.
        /// </summary>
        public abstract Task UpdateToken(IUser user, string token);

        public abstract Task<bool> IsTokenAvailable(string token);
    }
}
