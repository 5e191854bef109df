/*
 * Starts the program on its in-memory database for each test and checks what a fresh start
 * provides: the seeded administrator and its permissions, settings kept per user and for everyone,
 * and the basic settings page. Each test is a lambda handed to OnFreshStart, which owns the
 * program's lifetime. Every check therefore runs while the program is alive, and the using block
 * disposes the program even when an assertion throws.
 */
using System;
using System.Globalization;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Configuration.Services;
using Telbebex.Framework.Configuration.ViewModels;
using Telbebex.Framework.Core.Common;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Desktop.Services;
using Unity;
using Xunit;

namespace Telbebex.Tests.Desktop
{
    [Collection("Local configuration")]
    public class ConfigurationJobsTests
    {
        /// <summary>
        /// Starts the program on the in-memory database, runs the check and removes the local configuration.
        /// </summary>
        private static void OnFreshStart(Action<IUnityContainer> check)
        {
            using (var program = new LocalProgram())
            {
                check(program.Container);
            }
        }

        [Fact]
        public void TheSeededAdministratorLogsInWithEveryPermission()
        {
            OnFreshStart(container =>
            {
                IUsersService usersService = container.Resolve<IUsersService>();
                IUser administrator = container.Resolve<IUsersDatabaseServiceBase>().GetUserByName(DatabaseSeed.AdministratorName);
                Assert.Equal(1, administrator.UserId);
                Assert.True(administrator.UserRole.IsAdministratorUserRole);
                // The seeded administrator's password is empty: a guessed string is refused, while
                // the empty string passes.
                Assert.Equal(LoginError.PasswordOrUserIncorrect, usersService.ValidateExternalLogin(ref administrator, "guess"));
                Assert.Equal(LoginError.NoError, usersService.ValidateExternalLogin(ref administrator, string.Empty));

                IPermissionsManager permissions = container.Resolve<IPermissionsService>().GetPermissionsManager();
                IPermissionsDatabaseService permissionsDatabase = container.Resolve<IPermissionsDatabaseService>();
                // Each seeded key must exist in the database and be granted through the user and
                // through its role; the key is the assertion message, so a failure names it.
                foreach (string key in DatabaseSeed.PermissionKeys)
                {
                    Assert.NotNull(permissionsDatabase.GetPermission(key));
                    Assert.True(permissions[administrator, key], key);
                    Assert.True(permissions[administrator.UserRole, key], key);
                }

                // After this log-in the administrator, who holds every permission, can run the
                // backup menu command.
                Assert.Equal(LoginError.NoError, usersService.ValidateLogIn(ref administrator, string.Empty, out string message));
                var mainMenu = (MainMenuManagerService)container.Resolve<IMainMenuManagerService>();
                Assert.True(mainMenu["mnuFileBackupDatabase"].Command.CanExecute(null));
            });
        }

        [Fact]
        public void DatabaseSettingsAreKeptPerUserAndForEveryone()
        {
            OnFreshStart(container =>
            {
                var configuration = (ConfigurationServiceBase)container.Resolve<IConfigurationServiceBase>();
                IUsersService usersService = container.Resolve<IUsersService>();
                IUser administrator = container.Resolve<IUsersDatabaseServiceBase>().GetUserByName(DatabaseSeed.AdministratorName);
                // Logs the administrator in, so the per-user calls below have an active user to
                // keep their values under.
                usersService.ValidateLogIn(ref administrator, string.Empty, out string message);

                // One key gets an everyone value of 12:00 and a per-user value of 11:00; the
                // per-user read returns 11:00 and the everyone read 12:00.
                configuration.SetDatabaseConfigurationWithoutUser("CheckoutTime", "12:00");
                configuration.SetDatabaseConfiguration("CheckoutTime", "11:00");
                Assert.Equal("11:00", configuration.GetDatabaseConfiguration("CheckoutTime"));
                Assert.Equal("12:00", configuration.GetDatabaseConfigurationWithoutUser("CheckoutTime"));

                // Deleting removes only the user's value, so the per-user read falls back to
                // 12:00; a key with no value at all reads as null.
                configuration.DeleteDatabaseConfiguration("CheckoutTime");
                Assert.Equal("12:00", configuration.GetDatabaseConfiguration("CheckoutTime"));
                Assert.Null(configuration.GetDatabaseConfigurationWithoutUser("NoSuchSetting"));
            });
        }

        [Fact]
        public void TheBasicSettingsPageKeepsTheCultureAndOffersOnlyTheProgramsOwn()
        {
            OnFreshStart(container =>
            {
                ISettingsPageFactory factory = container.Resolve<ISettingsPageFactory>();
                // Single makes the test fail unless the factory offers exactly one page.
                var page = Assert.IsType<BasicSettingsViewModelBase>(factory.GetSettingsPages().Single());
                CultureInfo programs = page.SelectedCulture;
                page.SelectedCulture = CultureInfo.GetCultureInfo("en-US");
                Assert.True(page.ApplyChanges());
                Assert.Equal("en-US", container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(ConfigurationKeyBase.ApplicationCulture));

                var reopened = (BasicSettingsViewModelBase)factory.GetSettingsPages().Single();
                // A newly built page must show the culture captured at the first opening, whatever
                // was saved in between.
                Assert.Equal(programs, reopened.SelectedCulture);
            });
        }
    }
}
