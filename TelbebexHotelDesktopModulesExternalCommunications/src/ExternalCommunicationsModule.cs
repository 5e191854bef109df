/*
 * Wires the external-communications integrations into the desktop shell through the Unity
 * container. Initialize runs in a fixed order: it registers the DTO and helper mappings, then the
 * reservation, synchronization and TV services, then binds one open-page handler to both a
 * main-menu item and a toolbar item, and finally starts whichever integrations the local
 * configuration switches on. Those menu and toolbar commands share one permission check and one
 * page-opening method. The permissions manager is resolved lazily, on the first permission query,
 * and then cached in a field.
 */
using Telbebex.Core.Events;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces;
using Telbebex.Framework.Core.Interfaces.Model;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.Models;
using Telbebex.Framework.Core.ViewModels;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Helpers;
using Telbebex.Hotel.Core.Interfaces;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Core.Common;
using Constants = Telbebex.Hotel.Desktop.Core.Common.Constants;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Helpers;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.HotelRunner;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.MobileNotifications;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.SenderaServices;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.TVSystems.DigitalVision;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.View;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.ViewModels;
using Telbebex.Prism.Commands;
using Telbebex.Prism.Events;
using Unity;
using Microsoft.Practices.Composite.Modularity;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications
{
    /// <summary>
    ///   Represents ExternalCommunications module that
    ///   allows integration with Quendoo service.
    /// </summary>
    /// <seealso cref="IModule" />
    public class ExternalCommunicationsModule : IModule
    {
        /// <summary>
        /// The container
        /// </summary>
        private readonly IUnityContainer _container;
        
        /// <summary>
        /// The page manager service
        /// </summary>
        private readonly IPageManagerService _pageManagerService;

        /// <summary>
        /// The permissions manager
        /// </summary>
        private IPermissionsManager permissionsManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalCommunicationsModule" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="pageManagerService">The page manager service.</param>
        public ExternalCommunicationsModule(IUnityContainer container, IPageManagerService pageManagerService)
        {
            // Kept for adding the channel-manager page; the existing-page lookup in
            // ShowChannelManagerInformation uses a separately resolved page manager instead.
            _container = container;
            _pageManagerService = pageManagerService;
        }

        /// <summary>
        /// Gets the permissions manager.
        /// </summary>
        private IPermissionsManager PermissionsManager
            => permissionsManager ??
                (permissionsManager = _container.Resolve<IPermissionsService>().GetPermissionsManager());

        /// <summary>
        ///   Initializes this module before it is brought into the control flow.
        /// </summary>
        public void Initialize()
        {
            // Registration must come before StartServices, which resolves the reservation services
            // registered in RegisterServices.
            RegisterModels();
            RegisterServices();
            RegisterMainMenuItems();
            RegisterToolBarItems();
            StartServices();
        }

        /// <summary>
        /// Registers the tool bar items.
        /// </summary>
        private void RegisterToolBarItems()
        {
            var toolBarManagerService = _container.Resolve<IToolBarManagerService>();
            toolBarManagerService
                .ActivateItem(
                    Constants.ToolBar.ChannelManagerReservations,
                    new DelegateCommand<object>(
                        ShowChannelManagerInformation,
                        CanShowChannelManagerInformation));
        }

        /// <summary>
        /// Starts the services.
        /// </summary>
        private void StartServices()
        {
            // Each flag stays false unless its configuration value is present and its text parses
            // as a boolean "true" (case-insensitive). A missing key, "1" or "yes" all leave the
            // integration off.
            var activeQuendoo = false;
            var activeHotelRunner = false;
            var activeTVSystem = false;

            var hrIsActiveConfiguration = _container.Resolve<IConfigurationServiceBase>();
            var quendooIsActiveConfiguration = _container.Resolve<IConfigurationServiceBase>();
            var tvSystemIsActiveConfiguration = _container.Resolve<IConfigurationServiceBase>();

            var hotelRunnerIsActive = hrIsActiveConfiguration.GetLocalConfiguration(
                Constants.ConfigurationKey.HRConfigurationIsActive);
            var quendooIsActive = quendooIsActiveConfiguration.GetLocalConfiguration(
                Constants.ConfigurationKey.IsActiveQuendooCommunication);
            var tvSystemIsActive =
                tvSystemIsActiveConfiguration.GetLocalConfiguration(Constants.ConfigurationKey.TVSystemConfigurationIsActive);

            if (quendooIsActive != null)
                bool.TryParse(quendooIsActive.ToString(), out activeQuendoo);

            if (hotelRunnerIsActive != null)
                bool.TryParse(hotelRunnerIsActive.ToString(), out activeHotelRunner);

            if (tvSystemIsActive != null)
                bool.TryParse(tvSystemIsActive.ToString(), out activeTVSystem);

            if (activeQuendoo)
            {
                // Fire-and-forget: the task is not awaited, so Initialize returns without waiting
                // for Start to finish. An exception thrown by Start stays on the discarded task
                // and does not reach the caller.
                Task.Run(() =>
                {
                    var quendooReservationService = _container.Resolve<IQuendooReservationService>();
                    quendooReservationService.Start();
                }).ConfigureAwait(false);
            }

            if (activeHotelRunner)
            {
                // Same fire-and-forget start as Quendoo. The two services may therefore start
                // concurrently with each other and with the rest of application startup.
                Task.Run(() =>
                {
                    var hotelRunnerReservationService = _container.Resolve<IHotelRunnerReservationService>();
                    hotelRunnerReservationService.Start();
                }).ConfigureAwait(false);
            }

            if (activeTVSystem)
            {
                // The event is published with a null payload, so subscribers react to the signal
                // only and receive no data.
                _container.Resolve<IEventAggregator>().GetEvent<TVSystemChangedEvent>().Publish(null);
            }
            else
            {
                _container.Resolve<IEventAggregator>().GetEvent<TVSystemChangedEvent>().Unsubscribe((Action<object>)null);
            }
        }

        /// <summary>
        /// Registers the models.
        /// </summary>
        private void RegisterModels()
        {
            // These are plain type mappings, so Unity builds a new DTO on every resolve; no
            // instance is shared between callers.
            _container.RegisterType<IBooking, BookingDTO>();
            _container.RegisterType<IBookingItem, BookingItemDTO>();
            _container.RegisterType<IClient, ClientDTO>();
            _container.RegisterType<IGuest, GuestDTO>();
            _container.RegisterType<ICompany, CompanyDTO>();
            _container.RegisterType<IService, ServiceDTO>();
            _container.RegisterType<IPaymentPlan, PaymentPlanDTO>();
            _container.RegisterType<IBedPreference, BedPreferenceDTO>();
            _container.RegisterType<IPaymentTypeConverter, PaymentTypeConverter>();
            _container.RegisterType<IExternalServicesManager, ExternalServicesManager>();
            // SenderaImagesOperationsService is mapped to itself so it can be resolved by its
            // concrete type.
            _container.RegisterType<SenderaImagesOperationsService, SenderaImagesOperationsService>();
            _container.RegisterType<ITVSystemAccount, TVSystemAccount>();
            _container.RegisterType<INotification, Notification>();
            _container.RegisterType<IInitializeOperationOptionsExtended, InitializeOperationOptionsExtended>();
            _container.RegisterType<IAmountByVatGroup, AmountByVatGroup>();
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        private void RegisterServices()
        {
            ApiEndpoints.BaseURL = _container.Resolve<IConfigurationServiceBase>()
                .GetLocalConfiguration(Constants.ConfigurationKey.HotelRunnerBaseUrl) as string ?? ApiEndpoints.BaseURL;
            // Instances registered with RegisterInstance are built here, once, and every resolve
            // returns that same object. This lets StartServices and later callers share state such
            // as the rate limiter. Each receives the container so it can resolve its own
            // dependencies later.
            _container.RegisterInstance<IQuendooReservationService>(new QuendooReservationsService(_container));
            _container.RegisterInstance<IApiRateLimiterService>(new ApiRateLimiterService());
            _container.RegisterInstance<IHotelRunnerReservationService>(new Services.HotelRunner.ReservationService(_container));
            _container.RegisterInstance<ITVSystemBaseService>(new DigitalVisionService(_container));
            _container.RegisterInstance<IQuendooImagesService>(new QuendooImagesService(_container));
            // By contrast, RegisterType entries get a fresh object on each resolve.
            _container.RegisterType<IHotelRunnerService, HotelRunnerService>();
            _container.RegisterInstance<IHotelRunnerSynchronizationService>(new SynchronizationService(_container));
            _container.RegisterType<IQuendooSyncronizationService, QuendooSynchronizationService>();
            _container.RegisterType<IStatusConverter, StatusConverter>();
            _container.RegisterType<IQuendooHelperService, QuendooHelperService>();
            _container.RegisterType<IPaymentPlansCalculatorService, PaymentPlansCalculatorService>();
            _container.RegisterType<IMobileNotificationService, MobileNotificationService>();
            _container.RegisterType<IOnlineReservationMapService, OnlineReservationMapService>();
        }

        /// <summary>
        /// Registers the main menu items.
        /// </summary>
        private void RegisterMainMenuItems()
        {
            // The menu item uses the Composite library's DelegateCommand, while the toolbar uses
            // the Prism one. Both are bound to the same handler and the same permission check, so
            // they behave the same.
            var mainMenuManagerService = _container.Resolve<IMainMenuManagerService>();
            mainMenuManagerService
                .ActivateItem(
                "mnuChannelManagerConnection",
                    new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(
                        ShowChannelManagerInformation,
                        CanShowChannelManagerInformation));
        }

        /// <summary>
        /// Determines whether this instance [can show channel manager information] the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns><c>true</c> if this instance [can show channel manager information] the specified argument; otherwise, <c>false</c>.</returns>
        private bool CanShowChannelManagerInformation(object arg)
        {
            // The first call resolves IPermissionsService and caches its manager. This call
            // happens when a command first asks whether it can execute, not during Initialize. The
            // result depends only on the named permission; the command argument is ignored.
            return PermissionsManager["UI_Operations_ChannelManagerConnection"];
        }

        /// <summary>
        /// Shows the channel manager information.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ShowChannelManagerInformation(object obj)
        {
            // A page counts as already open when its DisplayName equals the translated menu
            // caption. The check and the DisplayName assigned below must use the same translation
            // key, or duplicate pages would be opened.
            var pageManagerService = _container.Resolve<IPageManagerService>();
            if (pageManagerService.Pages.Any(
                p => p.DisplayName == Translator.GetString("mnuChannelManagerConnection")))
            {
                pageManagerService.ActivatePage(
                    Translator.GetString("mnuChannelManagerConnection"));
                // Returning here keeps a single channel-manager page open; repeated clicks just
                // bring the existing page to the front.
                return;
            }

            var vm = _container.Resolve<QuendooChannelManagerViewModel>();
            var view = new QuendooChannelManagerView();
            // DisplayName is set before the page is added so that later clicks find this page
            // through the lookup above.
            vm.DisplayName = Translator.GetString("mnuChannelManagerConnection");
            view.DataContext = vm;
            // The view model and view reference each other: DataContext gives the view its
            // bindings, and View gives the view model access to its view. Both are wired up before
            // the page manager receives the view model.
            vm.View = view;
            _pageManagerService.Add(vm);
        }
    }
}
