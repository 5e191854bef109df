/*
 * Contract for sending a string message asynchronously and reporting a boolean result.
 */
using System.Threading.Tasks;
namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces
{
    public interface ICommunicationContainer
    {
        Task<bool> SendMessage(string message);
    }
}
