/*
 * Combines the handler contract with ITCPComunicationPool and adds a read-only subscription flag.
 */
using Telbebex.Hotel.Core.Interfaces.Services;

namespace Telbebex.Hotel.Desktop.Modules.TCPServerCommunicator.Interfaces
{
    internal interface IFIASHandlerWriterService : IFIASHandlerService, ITCPComunicationPool
    {
        bool IsSubscribed { get; }
    }
}
