/*
 * Builds and drives the set of TCP workers from local configuration. It creates one FIAS reader
 * worker per configured port and collects each worker's communication point through a constructor
 * callback. It then gives that collection to two writer services. Start and Stop fan out to the
 * workers, and outgoing messages fan out to the writer services.
 */
using Telbebex.Framework.Core.Interfaces.Services;
using Telbebex.Framework.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Unity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Framework.Core.Services.Extentions;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASWritersService;
using static Telbebex.Hotel.Desktop.Core.Common.Constants.ConfigurationKey;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services
{
    public class TCPServerServicesPool : ITCPComunicationPool
    {
        #region Constructors

        public TCPServerServicesPool(IUnityContainer container)
        {
            _container = container;
            _poolWorkers = new HashSet<IPoolWorker>();

            ReadConfiguration();
        }
        #endregion

        private void ReadConfiguration()
        {

            // Ports are only set up when this setting's text parses as true. A null, unparseable
            // or false value leaves the pool with no workers and the writers with an empty set.
            var isActive = _container.Resolve<IConfigurationServiceBase>().GetLocalConfiguration(PortsConfigurationIsActive);

            var writers = new HashSet<ICommunicationContainer>();

            if (isActive != null)
            {
                if (bool.TryParse(isActive.ToString(),out var valid) && valid)
                {
                    foreach (var item in _container.Resolve<IConfigurationServiceBase>().LoadFromLocalConfiguration<IPortItem>(PortsConfiguration, _container))
                    {
                        // Each worker calls this lambda from its own constructor, so writers
                        // already holds every created worker's communication point before the
                        // writer services below are built.
                        _poolWorkers.Add(new FIASProtocolReaderWorkerService(item, _container, p =>
                        {
                            writers.Add(p);
                        })
                        );
                    }
                }
                
            }

            // Both writer services receive the same set instance of communication points gathered
            // above.
            _writers = new HashSet<IFIASHandlerWriterService>()
            {
                new CheckInCheckOutHandlerWriterService(_container, writers),
                new KeyLockWriterService(_container, writers),
            };

            
        }
        
        IEnumerable<IFIASHandlerWriterService> _writers;

        /// <summary>
        /// Each worker's Start is begun but not awaited, so workers start concurrently and this
        /// method returns without waiting for them. The catch only sees exceptions thrown before a
        /// worker's first await.
        /// </summary>
        public async Task Start()
        {
            
            try
            {
                foreach (var item in _poolWorkers)
                {
                    item.Start().ConfigureAwait(false);
                }
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                _container.Resolve<ILoggerService>().Log(ex.Message, Microsoft.Practices.Composite.Logging.Category.Exception, Microsoft.Practices.Composite.Logging.Priority.Medium);
            }
            
        }

        public async Task Stop()
        {
            try
            {
                foreach (var item in _poolWorkers)
                {
                    item.Stop();
                }
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                _container.Resolve<ILoggerService>().Log(ex.Message, Microsoft.Practices.Composite.Logging.Category.Exception, Microsoft.Practices.Composite.Logging.Priority.Medium);
            }
        }

        /// <summary>
        /// Passes the message type and parameters to each writer service in turn.
        /// </summary>
        public void SendMessageToCommunicationChannels(MessageType messageType, params object[] parameters)
        {
            foreach (var item in _writers)
            {
                item.SendMessageToCommunicationChannels(messageType, parameters);
            }
        }


        private readonly HashSet<IPoolWorker> _poolWorkers;
        private readonly IUnityContainer _container;
    }
}
