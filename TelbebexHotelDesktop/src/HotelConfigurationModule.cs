using Microsoft.Practices.Composite.Presentation.Commands;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Models;
using Telbebex.Framework.Configuration;
using Telbebex.Framework.Configuration.Services;
using Telbebex.Framework.Configuration.ViewModels;
using Telbebex.Framework.Configuration.Views;
using Telbebex.Framework.Core.Interfaces.DatabaseServices;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.DatabaseServices;
using Telbebex.Hotel.Core.DatabaseServices.SqlServer;
using Telbebex.Hotel.Desktop.Services;
using Unity;
using Unity.Lifetime;

namespace Telbebex.Hotel.Desktop
{
    /// <summary>
    /// The configuration module of the hotel program: the base module's settings, log-in and
    /// database dialogs, with the program's own users service, its SQL Server database services and
    /// the backup of the active database.
    /// </summary>
    public class HotelConfigurationModule : ConfigurationModuleBase
    {
        public HotelConfigurationModule(IUnityContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Registers the database services the base module's dialogs call and the settings pages.
        /// </summary>
        protected override void RegisterViewsAndServices()
        {
            this.Container.RegisterType<ITelbebexDatabasesCatalogService, TelbebexDatabasesCatalogService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<ICatalogDatabaseScriptingService, CatalogDatabaseScriptingService>();
            this.Container.RegisterType<IApplicationDatabaseScriptingService, ApplicationDatabaseScriptingService>();
            this.Container.RegisterType<IDesktopApplicationDatabaseService, DesktopApplicationDatabaseService>(new ContainerControlledLifetimeManager());
            this.Container.RegisterType<IConfigurationDatabaseServiceBase, ConfigurationDatabaseService>();
            this.Container.RegisterType<ISettingsPageFactory, SettingsPageFactory>();
            this.Container.RegisterType<ITelbebexDatabase, TelbebexDatabase>();
        }

        /// <summary>
        /// The base module's menu items and the backup of the active database.
        /// </summary>
        protected override void RegisterMainMenuItems()
        {
            this.Container.Resolve<IMainMenuManagerService>().ActivateItem(
                "mnuFileBackupDatabase",
                new DelegateCommand<object>(this.ShowBackupDatabaseDialog, p => this.PermissionsManager["UI_File_BackupDatabase"]));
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

        /// <summary>
        /// Shows the backup and restore of the active database.
        /// </summary>
        private void ShowBackupDatabaseDialog(object param)
        {
            var viewModel = new BackupDatabaseViewModel(this.Container);
            viewModel.View = new BackupDatabaseView { DataContext = viewModel };
            this.Container.Resolve<IDialogWindowManagerService>().ShowDialog(viewModel);
        }
    }
}
