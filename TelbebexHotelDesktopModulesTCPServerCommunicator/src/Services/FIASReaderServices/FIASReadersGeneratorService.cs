/*
 * Supplies the message handlers: each call to GetFIASHandlers creates nine new handler instances
 * that share the one injected container and returns them in a fixed order. The method is
 * asynchronous only in its signature, because awaiting Task.CompletedTask finishes at once.
 */
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.AdditionalCustomProtocols;
using Unity;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
    internal class FIASReadersGeneratorService
    {
        private readonly IUnityContainer _container;

        public FIASReadersGeneratorService(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Instances are not cached, so any state a handler holds does not carry over between
        /// calls.
        /// </summary>
        public async Task<IEnumerable<IFIASHandlerService>> GetFIASHandlers()
        {
            await Task.CompletedTask;
            return new List<IFIASHandlerService>()
            {
                new SynchronizationHandlerService(_container), new LinkControlHandlerService(_container),
                new KeyServicesHandlerService(_container), new BillsRequestHandlerService(_container),
                new CheckinCheckoutHandlerService(_container), new PostingChargesHandlerService(_container),
                new RoomStatusHandlerService(_container), new ExternalPaymentsHandlerService(_container),
                new TANGCommunicationReadHandlerService(_container)
            };
        }
    }
}
