using System;
using System.Net;
using System.Net.Sockets;
using Telbebex.Framework.Configuration.Services;
using Telbebex.Hotel.Desktop;
using Telbebex.Hotel.Desktop.Common;
using Telbebex.Prism.Events;
using Unity;

namespace Telbebex.Tests
{
    /// <summary>
    /// The program's start on local settings: they are written first (with DataContext=InMemory),
    /// then the Bootstrapper runs, so its modules read them; disposing deletes the local
    /// configuration. Tests that use it belong to the "Local configuration" collection.
    /// </summary>
    internal sealed class LocalProgram : IDisposable
    {
        private readonly ConfigurationServiceBase configuration;

        public LocalProgram(params (string Key, object Value)[] settings)
        {
            var settingsContainer = new UnityContainer();
            settingsContainer.RegisterType<IEventAggregator, EventAggregator>();
            this.configuration = new ConfigurationServiceBase(settingsContainer, new ProductIdentifiers());
            this.configuration.SetLocalConfiguration(Bootstrapper.DataContextSetting, "InMemory");
            foreach (var setting in settings)
            {
                this.configuration.SetLocalConfiguration(setting.Key, setting.Value);
            }

            try
            {
                var bootstrapper = new Bootstrapper();
                bootstrapper.Run();
                this.Container = bootstrapper.Container;
            }
            catch
            {
                this.configuration.DeleteConfigFile();
                throw;
            }
        }

        /// <summary>The program's container.</summary>
        public IUnityContainer Container { get; }

        /// <summary>A free loopback port for a server the settings point at.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            this.configuration.DeleteConfigFile();
        }
    }
}
