/*
 * Serves one configured TCP port for the FIAS protocol. The constructor builds a
 * BaseTCPServiceWorker whose receive callback is HandleMessageRecieve, passes that worker to the
 * caller's callback, and starts loading handlers in the background. Start waits for the worker's
 * own initialization before starting it. Stop does not wait for the worker to finish stopping.
 */
using Telbebex.Core.Interfaces.Common;
using Telbebex.Framework.Core.Interfaces.Model;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices;
using Unity;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services
{
    public class FIASProtocolReaderWorkerService : IPoolWorker, IAsyncConstructorPattern
    {
        public FIASProtocolReaderWorkerService(IPortItem portItem, IUnityContainer container, 
            Action<ICommunicationContainer>_onCommunicationPointInitialized)
        {
            worker = new BaseTCPServiceWorker(portItem.Name, portItem.Port, HandleMessageRecieve, portItem.Address);
            // The callback runs synchronously inside the constructor, so a caller collecting
            // communication points has this worker as soon as construction returns.
            _onCommunicationPointInitialized.Invoke(worker);
            _container = container;
            Initializer = InitializeHandlers();
        }

        private readonly IUnityContainer _container;
        private BaseTCPServiceWorker worker;

        public Task Initializer { get; private set; }

        /// <summary>
        /// Repeats while a handler consumed queued messages. When the worker reports no message, it
        /// returns CanHandle with the results joined, each followed by a newline. When a handler
        /// accepts the message but it is not the final item, it returns EndOfMessageNotAvailable to
        /// wait for more data. It returns the same when no handler accepts the message.
        /// </summary>
        private async Task<MessageAnswer> HandleMessageRecieve()
        {
            string result = string.Empty;
            bool hasAnyHandler;
            do
            {
                if (!worker.TryCheckLastMessage(out string message))
                {
                    return new MessageAnswer()
                    {
                        CanHandle = true,
                        Result = result,
                    };
                }

                hasAnyHandler = false;

                foreach (var handler in handlers)
                {
                    if (handler.CanHandleMessage(message) && handler.IsLastMessageItem(message))
                    {
                        // Every queued item goes to this one handler, so two queued items produce
                        // two results, each followed by a newline, before the outer loop checks
                        // again.
                        while (worker.TryGetMessage(out var item))
                        {
                            hasAnyHandler = true;
                            result += await handler.ProceedMessage(item) + Environment.NewLine;
                        }
                        break;
                    }
                    else if (handler.CanHandleMessage(message) && !handler.IsLastMessageItem(message))
                    {
                        return MessageAnswer.EndOfMessageNotAvailable;
                    }
                }

            } while (hasAnyHandler);
            return MessageAnswer.EndOfMessageNotAvailable;
        }

        IEnumerable<IFIASHandlerService> handlers;


        public async Task Start()
        {
            await worker.Initializer;
            await worker.Start();
        }

        public void Stop()
        {
            worker.Stop().ConfigureAwait(false);
        }


        private async Task InitializeHandlers()
        {
            handlers = await new FIASReadersGeneratorService(_container).GetFIASHandlers();
        }
    }
}
