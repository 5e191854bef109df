namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Sends the program's events to the connected outside systems.
    /// </summary>
    public interface ITCPComunicationPool
    {
        /// <summary>
        /// Sends a message of the given type; the parameters carry the objects it is about, such
        /// as the operation and the room.
        /// </summary>
        void SendMessageToCommunicationChannels(MessageType messageType, params object[] parameters);
    }
}
