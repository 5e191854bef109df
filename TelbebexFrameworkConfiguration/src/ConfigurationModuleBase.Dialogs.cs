using System.Windows;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Framework.Configuration.ViewModels;
using Telbebex.Framework.Configuration.Views;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Services;
using Unity;

namespace Telbebex.Framework.Configuration
{
    /// <summary>
    /// The dialogs of the base main menu items.
    /// </summary>
    public abstract partial class ConfigurationModuleBase
    {
        /// <summary>
        /// Shows the new database dialog: the database selection page in new-database mode, which
        /// creates the database through <see cref="IDatabaseFactory"/>.
        /// </summary>
        protected void ShowNewDatabaseDialog(object param)
        {
            DatabaseSelectionView databaseSelectionView = container.Resolve<DatabaseSelectionView>();
            DatabaseSelectionViewModel databaseSelectionViewModel = new DatabaseSelectionViewModel(container, true);
            databaseSelectionView.DataContext = databaseSelectionViewModel;
            databaseSelectionViewModel.View = databaseSelectionView;

            container.Resolve<IDialogWindowManagerService>().ShowDialog(databaseSelectionViewModel);
        }

        /// <summary>
        /// Shows the active company and its server.
        /// </summary>
        protected void ShowActiveDatabaseDialog(object param)
        {
            IConfigurationServiceBase configurationService = container.Resolve<IConfigurationServiceBase>();
            ITelbebexDatabase activeCompany = configurationService.GetActiveCompany();

            container.Resolve<IDialogWindowManagerService>().ShowMessageBox(
                string.Format(
                    Translator.GetString("strActiveCompanyInfo"),
                    activeCompany != null ? activeCompany.CompanyName : string.Empty,
                    configurationService.GetLocalConfiguration(ConfigurationKeyBase.Server)),
                Translator.GetString("strInfo"),
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        /// <summary>
        /// Checks if the active user has permission to see the active company.
        /// </summary>
        /// <param name="param">The sent parameter</param>
        /// <returns>If the active user has permission to see the active company.</returns>
        protected bool CanShowActiveDatabaseDialog(object param)
        {
            const string UIFileActiveCompany = "UI_File_ActiveCompany";

            return this.PermissionsManager[UIFileActiveCompany];
        }

        /// <summary>
        /// Shows the log-in dialog, where another user can log in; it can be cancelled.
        /// </summary>
        private void ChangeActiveUser(object param)
        {
            using (var viewModel = new UserLogInViewModel(container))
            {
                viewModel.UsersData.EnforceLogin = false;
                viewModel.View = new UserLogInView { DataContext = viewModel };
                container.Resolve<IDialogWindowManagerService>().ShowDialog(viewModel);
            }
        }

        /// <summary>
        /// Shows the settings page.
        /// </summary>
        protected void ShowSettings(object param)
        {
            SettingsView settingsView = container.Resolve<SettingsView>();
            SettingsViewModel settingsViewModel = new SettingsViewModel(false, container);
            settingsView.DataContext = settingsViewModel;
            settingsViewModel.View = settingsView;

            container.Resolve<IPageManagerService>().Add(settingsViewModel);
        }

        /// <summary>
        /// Checks if the active user has permission to see the settings.
        /// </summary>
        /// <param name="param">The sent parameter</param>
        /// <returns>If the active user has permission to see the settings.</returns>
        protected bool CanShowSettings(object param)
        {
            const string UIOtherSettings = "UI_Other_Settings";

            return this.PermissionsManager[UIOtherSettings];
        }
    }
}
