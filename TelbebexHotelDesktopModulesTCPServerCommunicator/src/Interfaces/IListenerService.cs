/*
 * Listener contract with asynchronous start and stop, a sequence of exceptions, and try-pattern
 * retrieval of messages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces
{
    public interface IListenerService
    {
        IEnumerable<System.Exception> Exceptions { get; }

        /// <summary>
        /// Uses the try pattern, returning a bool with the message passed out.
        /// </summary>
        bool TryGetMessage(out string message);
        bool TryCheckLastMessage(out string message);

        Task Start();
        Task Stop();
    }
}
