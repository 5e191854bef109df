using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Configuration;
using Telbebex.Hotel.Desktop.Services;
using Unity;

namespace Telbebex.Hotel.Desktop
{
    /// <summary>
    /// The configuration module of the hotel program: the base module's settings, log-in and
    /// database dialogs, with the program's own users service.
    /// </summary>
    public class HotelConfigurationModule : ConfigurationModuleBase
    {
        public HotelConfigurationModule(IUnityContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// The base module registers all the views and services the hotel program uses.
        /// </summary>
        protected override void RegisterViewsAndServices()
        {
        }

        /// <summary>
        /// The base module's menu items are all the hotel program has.
        /// </summary>
        protected override void RegisterMainMenuItems()
        {
        }

        /// <summary>
        /// The base module's toolbar item is all the hotel program has.
        /// </summary>
        protected override void RegisterToolBarActions()
        {
        }

        protected override IUsersService GetUsersService()
        {
            return new UsersService(this.Container);
        }
    }
}
