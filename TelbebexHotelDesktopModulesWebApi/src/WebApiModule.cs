using System.Web.Http;
using System.Web.Http.SelfHost;
using Microsoft.Practices.Composite.Modularity;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Scheduler;
using Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.WebApi.Filters;
using Telbebex.Hotel.Desktop.Modules.WebApi.Helpers;
using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;
using Telbebex.Hotel.Desktop.Modules.WebApi.Services;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.WebApi
{
    /// <summary>
    /// Represents the WebApi module: the back end of the mobile app, served at the base address of
    /// the local settings when they switch it on.
    /// </summary>
    /// <seealso cref="IModule" />
    public class WebApiModule : IModule
    {
        /// <summary>
        /// The container
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebApiModule" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public WebApiModule(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Initializes this module before it is brought into the control flow.
        /// </summary>
        public void Initialize()
        {
            RegisterServices();
            StartServer();
        }

        /// <summary>
        /// Registers the module's services and models.
        /// </summary>
        private void RegisterServices()
        {
            _container.RegisterType<ITokenGeneratorService, TokenGeneratorService>();
            _container.RegisterType<IReportsService, ReportsService>();
            _container.RegisterType<IReservationsService, ReservationsService>();
            _container.RegisterType<IOperationSchedulerService, OperationSchedulerService>();
            _container.RegisterType<IChildModel, ChildModel>();
            _container.RegisterType<ISchedulerDTO, SchedulerDTO>();
            _container.RegisterType<INightInfo, NightInfo>();
        }

        /// <summary>
        /// Opens the Web API server at the configured base address when the local setting
        /// switches it on; the server is registered in the container.
        /// </summary>
        private void StartServer()
        {
            var configurationService = _container.Resolve<IConfigurationServiceBase>();
            var isActive = false;
            var webApiIsActive = configurationService.GetLocalConfiguration(ConfigurationKey.WebApiConfigurationIsActive);
            if (webApiIsActive != null)
                bool.TryParse(webApiIsActive.ToString(), out isActive);

            if (!isActive)
                return;

            var configuration = new HttpSelfHostConfiguration(
                configurationService.GetLocalConfiguration(ConfigurationKey.WebApiConfiguration).ToString());
            configuration.MapHttpAttributeRoutes();
            configuration.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = RouteParameter.Optional });
            configuration.Filters.Add(new CustomTokenAuthenticationFilter(_container));
            configuration.DependencyResolver = new UnityDependencyResolver(_container);

            var server = new HttpSelfHostServer(configuration);
            server.OpenAsync().Wait();
            _container.RegisterInstance(server);
        }
    }
}
