namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Events the program tells its outside communication channels about.
    /// </summary>
    public enum MessageType
    {
        CheckInMessageSent,

        CheckOutMessageSent,

        GuestChangeMessageSent,

        KeyWriteRequestMessageSent,

        KeyCleanRequestMessageSent
    }
}
