using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Services;
using Telbebex.Framework.Configuration.Services;
using Telbebex.Framework.Configuration.ViewModels;
using Telbebex.Framework.Configuration.Views;
using Microsoft.Practices.Composite.Presentation.Commands;
using Telbebex.Prism.Events;
using Telbebex.Framework.Core.Events;
using Telbebex.Framework.Core.Interfaces.UI;
using Unity;
using Unity.Lifetime;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.Services;
using Telbebex.Framework.Core.Common.ToolBar;
using Microsoft.Practices.Composite.Modularity;

namespace Telbebex.Framework.Configuration
{
    /// <summary>
    /// The abstract <see cref="ConfigurationModuleBase"/> class.
    /// </summary>
    public abstract partial class ConfigurationModuleBase : IModule
    {
        /// <summary>
        /// The reference to the Unity container.
        /// </summary>
        private readonly IUnityContainer container;

        /// <summary>
        /// The permissions manager.
        /// </summary>
        private Telbebex.Core.Interfaces.Services.IPermissionsManager permissionsManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationModuleBase"/> class.
        /// </summary>
        /// <param name="container">The Unity container.</param>
        protected ConfigurationModuleBase(IUnityContainer container)
        {
            // Publishing here means the event aggregator must already be registered when the
            // module is constructed, before Initialize runs.
            this.container = container;

            container.Resolve<IEventAggregator>()
                .GetEvent<SplashScreenStatusChangedEvent>().Publish(Translator.GetString("strSplashScreenStatusLoadModules"));
        }

        /// <summary>
        /// Gets the permissions manager.
        /// </summary>
        protected Telbebex.Core.Interfaces.Services.IPermissionsManager PermissionsManager
        {
            // Resolved lazily on first read and then cached, so IPermissionsService must be
            // registered (see RegisterBaseViewsAndServices) before any permission check runs. A
            // later re-registration is never picked up.
            get
            {
                if (permissionsManager == null)
                {
                    permissionsManager = container.Resolve<IPermissionsService>().GetPermissionsManager();
                }

                return permissionsManager;
            }
        }

        /// <summary>
        /// Gets the Unity container.
        /// </summary>
        protected IUnityContainer Container
        {
            get { return this.container; }
        }

        /// <summary>
        /// Initialize a module.
        /// </summary>
        public void Initialize()
        {
            // Order matters. The base registrations run first because GetShortcutKeysService,
            // called inside them, resolves IConfigurationServiceBase, and the derived module's
            // registrations may depend on the base services. Menu and toolbar wiring comes last so
            // their commands can resolve everything registered above.
            this.RegisterBaseViewsAndServices();
            this.RegisterViewsAndServices();
            this.RegisterBaseMainMenuItems();
            this.RegisterMainMenuItems();
            this.RegisterBaseToolBarActions();
            this.RegisterToolBarActions();
        }

        /// <summary>
        /// Register the base module view/s and service/s.
        /// </summary>
        private void RegisterBaseViewsAndServices()
        {
            using (var lifetime = new ContainerControlledLifetimeManager())
            {
                container.RegisterType<IPermissionsService, PermissionsService>(lifetime);
            }

            using (ContainerControlledLifetimeManager lifetime = new ContainerControlledLifetimeManager())
            {
                // This must precede the RegisterInstance call for the shortcut service below,
                // which resolves IConfigurationServiceBase while building that service.
                container.RegisterType<IConfigurationServiceBase, ConfigurationServiceBase>(lifetime);
            }

            // Both instances are built immediately by the overridable factories, so the derived
            // module must be able to supply them during Initialize.
            container.RegisterInstance<Telbebex.Core.Interfaces.Services.IUsersService>(GetUsersService());
            container.RegisterInstance<Telbebex.Framework.Core.Interfaces.Services.IShortcutKeysService>(this.GetShortcutKeysService());
            // No lifetime manager is given, so each resolve of either interface creates a separate
            // DatabaseSettingsViewModel. The two interfaces do not share one instance.
            container.RegisterType<IDatabaseSettingsPage, DatabaseSettingsViewModel>();
            container.RegisterType<IDatabaseFactory, DatabaseSettingsViewModel>();
        }

        /// <summary>
        /// Register the base main menu items.
        /// </summary>
        private void RegisterBaseMainMenuItems()
        {
            IMainMenuManagerService mainMenu = container.Resolve<IMainMenuManagerService>();
            // Each command's CanExecute delegate reads the permissions manager, so the item is
            // enabled only when the active user holds the matching UI_* permission.
            mainMenu.ActivateItem("mnuFileNewCompany", new DelegateCommand<object>(this.ShowNewDatabaseDialog, this.CanShowNewDatabaseDialog));
            mainMenu.ActivateItem("mnuFileChooseCompany", new DelegateCommand<object>(ShowChooseDatabaseDialog, this.CanShowChooseDatabaseDialog));
            mainMenu.ActivateItem("mnuFileActiveCompany", new DelegateCommand<object>(this.ShowActiveDatabaseDialog, this.CanShowActiveDatabaseDialog));
            mainMenu.ActivateItem("mnuEditAdministrationChangeActiveUser", new DelegateCommand<object>(this.ChangeActiveUser, this.CanChangeActiveUser));
            mainMenu.ActivateItem("mnuOtherSettings", new DelegateCommand<object>(ShowSettings, this.CanShowSettings));
            mainMenu.ActivateItem("mnuShortcuts", new DelegateCommand<object>(this.ShowShortcuts, this.CanShowShortcuts));
        }

        /// <summary>
        /// Register the base tool bar actions.
        /// </summary>
        private void RegisterBaseToolBarActions()
        {
            IToolBarManagerService toolBar = container.Resolve<IToolBarManagerService>();
            // This uses the same handler pair as the mnuOtherSettings menu item, so the toolbar
            // button and the menu item are gated by one permission check.
            toolBar.ActivateItem(ToolBarBase.Settings, new DelegateCommand<object>(ShowSettings, this.CanShowSettings));
        }

        /// <summary>
        /// The status bar message is set before the view is built and cleared afterwards, giving
        /// feedback while the page loads.
        /// </summary>
        private void ShowShortcuts(object param)
        {
            container.Resolve<IStatusBarManagerService>().DisplayMessage(Translator.GetString("strLoadShortcuts"), true);
            var viewModel = new ShortcutSettingsViewModel(container);
            var view = container.Resolve<ShortcutSettingsView>();
            view.DataContext = viewModel;
            viewModel.View = view;
            container.Resolve<IPageManagerService>().Add(viewModel);

            container.Resolve<IStatusBarManagerService>().DisplayMessage(string.Empty, false);
        }

        /// <summary>
        /// Checks if the active user has permission to see the shortcuts.
        /// </summary>
        /// <param name="param">The sent parameter</param>
        /// <returns>If the active user has permissions to see the shortcuts.</returns>
        private bool CanShowShortcuts(object param)
        {
            // The permission key must match the name the permissions manager stores. An unknown
            // key yields whatever the indexer returns for it.
            const string UIShortcuts = "UI_Other_Shortcuts";

            return this.PermissionsManager[UIShortcuts];
        }

        /// <summary>
        /// Determines whether active user can see new database dialog.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if active user can see new database dialog; otherwise, <c>false</c>.
        /// </returns>
        protected bool CanShowNewDatabaseDialog(object param)
        {
            const string UIFileNewCompany = "UI_File_NewCompany";

            return this.PermissionsManager[UIFileNewCompany];
        }

        /// <summary>
        /// Shows the choose database dialog.
        /// </summary>
        protected void ShowChooseDatabaseDialog(object param)
        {
            // The message is cleared only after ShowChooseDatabaseDialog returns, so it stays
            // visible for as long as that call runs.
            container.Resolve<IStatusBarManagerService>().DisplayMessage(Translator.GetString("strLoadChooseDatabase"), true);
            container.Resolve<IConfigurationServiceBase>().ShowChooseDatabaseDialog();
            container.Resolve<IStatusBarManagerService>().DisplayMessage(string.Empty, false);
        }

        /// <summary>
        /// Checks if the active user has permissions to see choose
        /// database.
        /// </summary>
        /// <param name="param">The sent parameter</param>
        /// <returns>If the active user has permissions to see choose database.</returns>
        protected bool CanShowChooseDatabaseDialog(object param)
        {
            const string UIFileChooseDatabase = "UI_File_ChooseCompany";

            return this.PermissionsManager[UIFileChooseDatabase];
        }

        /// <summary>
        /// Determines whether active user can change the active user.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if active user can change the active user; otherwise, <c>false</c>.
        /// </returns>
        private bool CanChangeActiveUser(object param)
        {
            const string UIEditAdministrationChangeActiveUser = "UI_Edit_Administration_ChangeActiveUser";

            return this.PermissionsManager[UIEditAdministrationChangeActiveUser];
        }

        /// <summary>
        /// Virtual so a derived module can supply its own shortcut service. Overrides must still
        /// call InitMainMenuShortcuts if the main menu shortcuts are to be bound.
        /// </summary>
        protected virtual Telbebex.Framework.Core.Interfaces.Services.IShortcutKeysService GetShortcutKeysService()
        {
            var shortcutKeysService = new ShortcutKeysService(
                container.Resolve<IConfigurationServiceBase>());

            // Init the Main Menu commands
            container.Resolve<IMainMenuManagerService>().InitMainMenuShortcuts(shortcutKeysService);

            // This runs after the menu shortcuts are initialised, so the entries it renames
            // already exist in the service.
            this.ChangeShortcutNames(shortcutKeysService);

            return shortcutKeysService;
        }

        /// <summary>
        /// Keys that are absent are skipped silently, so a menu without these items causes no
        /// error. Only the display Name changes; the key stays the same.
        /// </summary>
        protected virtual void ChangeShortcutNames(Telbebex.Framework.Core.Interfaces.Services.IShortcutKeysService service)
        {
            if (service.Shortcuts.ContainsKey("mnuFileChooseCompany"))
            {
                service["mnuFileChooseCompany"].Name = Translator.GetString("strChooseCompany");
            }

            if (service.Shortcuts.ContainsKey("mnuFileNewCompany"))
            {
                service["mnuFileNewCompany"].Name = Translator.GetString("strNewDatabase");
            }
        }

        /// <summary>
        /// This runs right after the base registrations, so overrides can resolve the base services
        /// and may also replace them.
        /// </summary>
        protected abstract void RegisterViewsAndServices();

        protected abstract void RegisterMainMenuItems();

        protected abstract void RegisterToolBarActions();

        /// <summary>
        /// This is called once during Initialize, and the result is registered as the single
        /// IUsersService instance.
        /// </summary>
        protected abstract Telbebex.Core.Interfaces.Services.IUsersService GetUsersService();
    }
}
