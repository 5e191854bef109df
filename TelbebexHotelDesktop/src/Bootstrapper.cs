/*
 * Builds the program's Unity container and starts its modules. Run creates the container,
 * ConfigureContainer registers the shell services, the data context, the database and domain
 * services and the model types, and InitializeModules then resolves and initializes each module in
 * a fixed order. The caller reads Container and calls CreateShell only after Run. The shell
 * services, the event aggregator and the data context have a container-controlled lifetime, so
 * every consumer gets one shared instance, while the other registrations are built anew on each
 * resolve.
 */
using Microsoft.Practices.Composite.Modularity;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Infrastructure;
using Telbebex.Framework.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.DatabaseServices;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Helpers;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Telbebex.Hotel.Core.Services;
using Telbebex.Hotel.Desktop.Common;
using Telbebex.Hotel.Desktop.Modules.DeviceInterfaces;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator;
using Telbebex.Hotel.Desktop.Modules.WebApi;
using Telbebex.Hotel.Desktop.Services;
using Telbebex.Prism.Events;
using Telbebex.Stubs.InMemoryData;
using Unity;
using Unity.Lifetime;

namespace Telbebex.Hotel.Desktop
{
    /// <summary>
    /// Creates the container, registers the shell and the program's services, then creates and
    /// initializes the modules in order.
    /// </summary>
    public class Bootstrapper
    {
        /// <summary>
        /// The local configuration key that picks the data context: "InMemory" for the in-memory
        /// stand-in of the database server, else the SQL Server database of the settings.
        /// </summary>
        public const string DataContextSetting = "DataContext";

        /// <summary>
        /// Null until Run assigns it; App and the Shell resolve services from this container.
        /// </summary>
        public IUnityContainer Container { get; private set; }

        public void Run()
        {
            this.Container = new UnityContainer();
            // Registration must come before the modules start, because each module is resolved
            // from the container and its Initialize can resolve the services registered here.
            this.ConfigureContainer();
            this.InitializeModules();
        }

        /// <summary>
        /// Creates the Shell window over the shell services.
        /// </summary>
        public Shell CreateShell()
        {
            // Depends on Run having set Container; the Shell is given the whole container rather
            // than single services.
            return new Shell(this.Container);
        }

        protected virtual void ConfigureContainer()
        {
            Translator.Current.InitProductResourceType();

            // Makes the container itself resolvable as IUnityContainer, so resolved types that
            // take it in their constructors, such as HotelConfigurationModule, receive this same
            // container.
            this.Container.RegisterInstance<IUnityContainer>(this.Container);
            // One instance per container: publishers and subscribers, such as
            // MainMenuManagerService with its ActiveUserChangedEvent subscription, must share one
            // aggregator for published events to reach them.
            this.Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IDesktopProductIdentifiers, ProductIdentifiers>(new ContainerControlledLifetimeManager());

            // The shell services are singletons so the Shell and every module read and change the
            // same menu, toolbar, status bar and window state.
            this.Container.RegisterType<IPageManagerService, PageManagerService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IMainMenuManagerService, MainMenuManagerService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IToolBarManagerService, ToolBarManagerService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IStatusBarManagerService, StatusBarManagerService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IDialogWindowManagerService, DialogWindowManagerService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IMainWindowService, MainWindowService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IDispatcherThreadService, DispatcherThreadService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<ILoggerService, LoggerService>(new ContainerControlledLifetimeManager());

            // The factory runs on the first resolve of IDataContext, not here, so
            // IConfigurationServiceBase must be resolvable by then; the single context it returns
            // is shared by every service that takes IDataContext.
            this.Container.RegisterFactory<IDataContext>(CreateDataContext, new ContainerControlledLifetimeManager());
            // Registrations without a lifetime manager are transient: each resolve builds a new
            // instance, and any of them that takes IDataContext gets the one shared context.
            this.Container.RegisterType<IApplicationDatabaseService, ApplicationDatabaseService>();
            this.Container.RegisterType<IUsersDatabaseServiceBase, UsersDatabaseService>();
            this.Container.RegisterType<IPermissionsDatabaseService, PermissionsDatabaseService>();
            this.Container.RegisterType<IOperationsDatabaseService, OperationsDatabaseService>();
            this.Container.RegisterType<ICustomersDatabaseService, CustomersDatabaseService>();
            this.Container.RegisterType<IOperationPaymentDatabaseService, OperationPaymentDatabaseService>();
            this.Container.RegisterType<IOperationAccountDatabaseService, OperationAccountDatabaseService>();
            this.Container.RegisterType<IPrepaymentDatabaseService, PrepaymentDatabaseService>();
            this.Container.RegisterType<IOperationItemsDatabaseService, OperationItemsDatabaseService>();
            this.Container.RegisterType<IStatusDatabaseService, StatusDatabaseService>();
            this.Container.RegisterType<ISpaOperationDatabaseService, SpaOperationDatabaseService>();
            this.Container.RegisterType<ISpaOperationDetailDatabaseService, SpaOperationDetailDatabaseService>();

            this.Container.RegisterType<IRoomsDatabaseService, RoomsDatabaseService>();
            this.Container.RegisterType<ILocationsDatabaseService, LocationsDatabaseService>();
            this.Container.RegisterType<ICountriesDatabaseService, CountriesDatabaseService>();
            this.Container.RegisterType<IDocumentTypesDatabaseService, DocumentTypesDatabaseService>();
            this.Container.RegisterType<IIdentityDocumentsDatabaseService, IdentityDocumentsDatabaseService>();
            this.Container.RegisterType<IPricelistDatabaseService, PricelistDatabaseService>();
            this.Container.RegisterType<IPackagesDatabaseService, PackagesDatabaseService>();
            this.Container.RegisterType<IPremisesDatabaseService, PremisesDatabaseService>();
            this.Container.RegisterType<IEmployeesDatabaseService, EmployeesDatabaseService>();
            this.Container.RegisterType<IServiceAndItemsDatabaseService, ServiceAndItemsDatabaseService>();
            this.Container.RegisterType<IRoomExtendedTypeDatabaseService, RoomExtendedTypeDatabaseService>();
            this.Container.RegisterType<IRoomTypeMappingDatabaseService, RoomTypeMappingDatabaseService>();
            this.Container.RegisterType<IMealPlanMappingDatabaseService, MealPlanMappingDatabaseService>();
            this.Container.RegisterType<IMobilePushTokenDatabaseService, MobilePushTokenDatabaseService>();
            this.Container.RegisterType<IBookingNotificationDispatchDatabaseService, BookingNotificationDispatchDatabaseService>();
            this.Container.RegisterType<ICurrencyDatabaseService, CurrencyDatabaseService>();
            this.Container.RegisterType<IVatGroupsDatabaseService, VatGroupsDatabaseService>();
            this.Container.RegisterType<ICompaniesDatabaseService, CompaniesDatabaseService>();
            this.Container.RegisterType<IMobileReservationDTO, MobileReservationDTO>();
            // RoomsService and SpaOperationService take IDataContext, so their availability
            // queries run against the shared context.
            this.Container.RegisterType<IRoomsService, RoomsService>();
            this.Container.RegisterType<IOperationsServices, OperationsServices>();
            this.Container.RegisterType<IPricelistsService, PricelistsService>();
            this.Container.RegisterType<ISpaOperationService, SpaOperationService>();
            this.Container.RegisterType<IReservationGenerator, ReservationGenerator>();
            // From here on, model interfaces map to their classes; each resolve, for example of
            // ICustomer, gives a new object.
            this.Container.RegisterType<ICustomer, Customer>();
            this.Container.RegisterType<IIdentityDocument, IdentityDocument>();
            this.Container.RegisterType<IOperationPayment, OperationPayment>();
            this.Container.RegisterType<IOperationDetail, OperationDetail>();
            this.Container.RegisterType<IOperationAccount, OperationAccount>();
            this.Container.RegisterType<IRoomTypeMapping, RoomTypeMapping>();
            this.Container.RegisterType<ISpaOperation, SpaOperation>();
            this.Container.RegisterType<ISpaOperationDetail, SpaOperationDetail>();
        }

        /// <summary>
        /// Modules are resolved and initialized one at a time in this order, so each module's
        /// Initialize runs after those before it and can use what they registered.
        /// </summary>
        protected virtual void InitializeModules()
        {
            this.Initialize<HotelConfigurationModule>();
            this.Initialize<DeviceInterfacesModule>();
            this.Initialize<TCPServerCommunicatorModule>();
            this.Initialize<ExternalCommunicationsModule>();
            this.Initialize<WebApiModule>();
        }

        private static IDataContext CreateDataContext(IUnityContainer container)
        {
            IConfigurationServiceBase configuration = container.Resolve<IConfigurationServiceBase>();
            // The as cast turns a missing or non-string setting into null, which, like any value
            // other than exactly "InMemory" (the comparison is case-sensitive), selects the SQL
            // Server context.
            if ((configuration.GetLocalConfiguration(DataContextSetting) as string) == "InMemory")
            {
                var context = new InMemoryDataContext();
                // Seeded before it is returned, so the first resolve already sees the seed data;
                // as the context is a singleton, it is filled only once.
                DatabaseSeed.Fill(context);
                return context;
            }

            return new ApplicationDataContext(configuration.ApplicationConnectionString);
        }

        /// <summary>
        /// Resolving the module, rather than constructing it, lets the container supply its
        /// constructor arguments, such as the IUnityContainer that HotelConfigurationModule takes.
        /// </summary>
        private void Initialize<TModule>() where TModule : IModule
        {
            this.Container.Resolve<TModule>().Initialize();
        }
    }
}
