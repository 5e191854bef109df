/*
 * Handler contract: check whether a message is handled, process it asynchronously into a string,
 * and detect last items.
 */
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces
{
    internal interface IFIASHandlerService
    {
        Task<string> ProceedMessage(string message);
        bool CanHandleMessage(string message);
        bool IsLastMessageItem(string message);
    }
}
