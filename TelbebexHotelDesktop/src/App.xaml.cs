using System.Windows;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.Services;
using Unity;

namespace Telbebex.Hotel.Desktop
{
    /// <summary>
    /// The program's start: runs the Bootstrapper, shows the Shell and asks for the user's log-in.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();
            bootstrapper.Container.Resolve<IConfigurationServiceBase>().LoadApplicationSkinFromSettings();

            Shell shell = bootstrapper.CreateShell();
            this.MainWindow = shell;
            shell.Show();

            IUsersService usersService = bootstrapper.Container.Resolve<IUsersService>();
            usersService.Login();

            // A start-up log-in left without a user closes the program.
            if (usersService.ActiveUser == null)
            {
                this.Shutdown();
            }
        }
    }
}
