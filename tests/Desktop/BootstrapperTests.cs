/*
 * Runs the desktop bootstrapper as the program starts and then checks through its container that
 * startup wired the modules. Menu and toolbar entries must have commands, the users service must
 * be the desktop implementation, the shortcuts must hold the shortcuts entry, and the door-lock
 * and TCP services must be available.
 */
using System.Linq;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Desktop;
using Telbebex.Hotel.Desktop.Services;
using Unity;
using Xunit;

namespace Telbebex.Tests.Desktop
{
    [Collection("Local configuration")]
    public class BootstrapperTests
    {
        [Fact]
        public void RunInitializesTheModulesAndActivatesTheMenuAndToolbar()
        {
            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();

            // Entries are looked up by key through the desktop manager types, so the resolved
            // services are cast to them; the cast throws if another type is registered.
            var mainMenu = (MainMenuManagerService)bootstrapper.Container.Resolve<IMainMenuManagerService>();
            var toolBar = (ToolBarManagerService)bootstrapper.Container.Resolve<IToolBarManagerService>();
            Assert.NotNull(mainMenu["mnuOtherSettings"].Command);
            Assert.NotNull(mainMenu["mnuFileNewCompany"].Command);
            Assert.NotNull(toolBar["Settings"].Command);
            Assert.NotNull(mainMenu["mnuChannelManagerConnection"].Command);
            Assert.IsType<UsersService>(bootstrapper.Container.Resolve<IUsersService>());
            Assert.True(bootstrapper.Container.Resolve<IShortcutKeysService>().Shortcuts.ContainsKey("mnuShortcuts"));
            Assert.True(bootstrapper.Container.IsRegistered<IDoorLockDeviceInterfaceService>());
            Assert.NotNull(bootstrapper.Container.Resolve<ITCPComunicationPool>());
        }
    }
}
