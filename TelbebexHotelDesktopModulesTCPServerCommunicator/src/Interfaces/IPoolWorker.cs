/*
 * Worker contract with an asynchronous start but a synchronous stop.
 */
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces
{
    public interface IPoolWorker
    {
        Task Start();
        void Stop();
    }
}
