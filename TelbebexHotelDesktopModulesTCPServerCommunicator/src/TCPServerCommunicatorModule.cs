/*
 * Module entry point that, on initialization, registers the port item type, then creates, starts
 * and registers the TCP communication pool in the Unity container.
 */
#region

using Unity;
using Microsoft.Practices.Composite.Modularity;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.Model;
using Telbebex.Framework.Core.Models;
using System;

#endregion

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator
{
    public class TCPServerCommunicatorModule : IModule
    {
        #region Private Members

        private readonly IUnityContainer _container;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="TCPServerCommunicatorModule"/>.
        /// </summary>
        /// <param name="container">The Unity container.</param>
        public TCPServerCommunicatorModule(IUnityContainer container)
        {
            _container = container;
        }

        #endregion

        #region IModule Members

        /// <inheritdoc/>
        public void Initialize()
        {
            RegisterServices();
        }

        #endregion

        #region Register Services

        /// <summary>
        /// Register services that are needed before the application startup.
        /// </summary>
        private void RegisterServices()
        {
            // Registered before the pool is built, because the pool loads its IPortItem entries
            // through this same container.
            _container.RegisterType<IPortItem, PortItem>();
            try
            {
                var tcpService = new TCPServerServicesPool(_container);
                // Not awaited, so module initialization continues while the workers start.
                tcpService.Start().ConfigureAwait(false);
                // Reached only if construction and the start call did not throw. Otherwise the
                // exception is dropped and no ITCPComunicationPool is registered.
                _container.RegisterInstance<ITCPComunicationPool>(tcpService);
            }
            catch (Exception ex)
            { }
        }

        #endregion
    }
}
