/*
 * Checks that menu and toolbar commands follow the permissions of whoever logs in. The test adds a
 * role and a user whose own permission rows deny the settings and backup entries. It logs that
 * user in after one failed attempt, checks the commands and then logs the administrator back in. A
 * counter on the backup command's CanExecuteChanged shows that each successful log-in raises the
 * event once.
 */
using System.Linq;
using System.Windows.Input;
using Telbebex.Core.Common;
using Telbebex.Core.Cryptography;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Model;
using Telbebex.Core.Models;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Desktop.Services;
using Unity;
using Xunit;
using User = Telbebex.Hotel.Core.Models.ExtendedUser;
using UserRole = Telbebex.Core.Models.UserRole;

namespace Telbebex.Tests.Desktop
{
    [Collection("Local configuration")]
    public class LogInPermissionsTests
    {
        [Fact]
        public void CommandsFollowThePermissionsOfTheUserWhoLogsIn()
        {
            using (var program = new LocalProgram())
            {
                CheckPermissionsAfterLogIn(program.Container);
            }
        }

        private static void CheckPermissionsAfterLogIn(IUnityContainer container)
        {

            var context = container.Resolve<IDataContext>();
            var active = context.Set<Status>().Find((int)StatusCodeId.Current);
            var reception = new UserRole { UserRoleId = 3, Name = "Reception" };
            var settings = context.Set<Permission>().First(p => p.Key == "UI_Other_Settings");
            // The password is stored encrypted, while ValidateLogIn below is given the plain text.
            var anna = new User { Name = "Anna", Password = Cryptography.Encrypt("pw"), UserRole = reception, UserRoleId = 3, EntityStatus = active, StatusId = 3 };
            var backup = context.Set<Permission>().First(p => p.Key == "UI_File_BackupDatabase");
            // These per-user rows with Value false deny the settings and backup entries to this
            // user.
            anna.UserRolePermissions.Add(new UserRolePermission { User = anna, Permission = settings, PermissionId = settings.PermissionId, Value = false });
            anna.UserRolePermissions.Add(new UserRolePermission { User = anna, Permission = backup, PermissionId = backup.PermissionId, Value = false });
            context.Set<UserRole>().Add(reception);
            context.Set<User>().Add(anna);
            context.SaveChanges();

            var mainMenu = (MainMenuManagerService)container.Resolve<IMainMenuManagerService>();
            var toolBar = (ToolBarManagerService)container.Resolve<IToolBarManagerService>();
            // Before any log-in the settings command can execute, so the false asserted later
            // comes from the new user's permissions.
            Assert.True(mainMenu["mnuOtherSettings"].Command.CanExecute(null));
            ICommand backupCommand = mainMenu["mnuFileBackupDatabase"].Command;
            // Counts raises of CanExecuteChanged: the failed attempt adds none, the user's log-in
            // one and the administrator's log-in a second.
            int backupAsked = 0;
            backupCommand.CanExecuteChanged += (sender, e) => backupAsked++;

            IUsersService usersService = container.Resolve<IUsersService>();
            IUser user = anna;
            Assert.Equal(LoginError.PasswordOrUserIncorrect, usersService.ValidateLogIn(ref user, "wrong", out string message));
            Assert.Null(usersService.ActiveUser);
            Assert.Equal(LoginError.NoError, usersService.ValidateLogIn(ref user, "pw", out message));
            Assert.Same(anna, usersService.ActiveUser);

            Assert.False(mainMenu["mnuOtherSettings"].Command.CanExecute(null));
            Assert.False(toolBar["Settings"].Command.CanExecute(null));
            // No row denies the shortcuts entry, so it stays available to this user.
            Assert.True(mainMenu["mnuShortcuts"].Command.CanExecute(null));
            Assert.Equal(1, backupAsked);
            Assert.False(backupCommand.CanExecute(null));

            // Edit > Administration > Change active user: the administrator logs in again.
            IUser administrator = container.Resolve<IUsersDatabaseServiceBase>().GetUserByName(DatabaseSeed.AdministratorName);
            // The administrator holds every permission, so this log-in raises the change once more
            // and makes the backup command runnable again.
            Assert.Equal(LoginError.NoError, usersService.ValidateLogIn(ref administrator, string.Empty, out message));
            Assert.Equal(2, backupAsked);
            Assert.True(backupCommand.CanExecute(null));
        }
    }
}
