/*
 * Hosts the login page: UsersData creates one InternalUserLogInViewModel on first access, passing
 * the container and this page, so the inner model can set this page's title and dialog result and
 * close it.
 */
namespace Telbebex.Framework.Configuration.ViewModels
{
    using Telbebex.Core.ViewModels.Users;
    using Telbebex.Framework.Core.ViewModels;
    using Unity;

    public class UserLogInViewModel : BasePageViewModel
    {
        private InternalUserLogInViewModel loginUsersData;

        public UserLogInViewModel(IUnityContainer container)
        {
            this.Container = container;
        }

        public InternalUserLogInViewModel UsersData
        {
            get
            {
                if (this.loginUsersData == null)
                {
                    this.loginUsersData = new InternalUserLogInViewModel(this.Container, this);
                }

                return this.loginUsersData;
            }
        }
    }
}
