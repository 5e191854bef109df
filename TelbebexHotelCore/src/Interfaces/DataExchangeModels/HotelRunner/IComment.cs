namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// A note attached to a booked room.
    /// </summary>
    public interface IComment
    {
        string Body { get; set; }

        bool ChannelNote { get; set; }

        string Housekeeping { get; set; }

        bool GuestVisible { get; set; }
    }
}
