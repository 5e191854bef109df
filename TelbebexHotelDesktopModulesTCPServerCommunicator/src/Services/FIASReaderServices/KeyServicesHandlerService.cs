using Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces;
using Unity;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Services.FIASReaderServices
{
    /// <summary>
    /// Class that implements the logic for handling messages about FIAS service.
    /// </summary>
    public class KeyServicesHandlerService : IFIASHandlerService
    {
        private readonly IUnityContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyServicesHandlerService"/> class.
        /// </summary>
        /// <param name="container">The unity container.</param>
        public KeyServicesHandlerService(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Determines whether this instance can handle the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>true</c> if this instance can handle the message, otherwise <c>false</c>.
        /// </returns>
        public bool CanHandleMessage(string message)
        {
            // Never selected for incoming messages.
            return false;
        }

        /// <summary>
        /// Determines whether the specified message is the last message item.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>true</c> if the specified message is last message item; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLastMessageItem(string message)
        {
            // Treats every message as the end of an exchange.
            return true;
        }

        /// <summary>
        /// Proceeds the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>The result of parsing the message.</returns>
        public async Task<string> ProceedMessage(string message)
        {
            await Task.CompletedTask;

            return "";
        }

    }
}
