namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// The channel an online reservation comes from. A Quendoo booking carries no type in its
    /// JSON, so Quendoo is the default.
    /// </summary>
    public enum OnlineReservationType
    {
        Quendoo = 0,

        HotelRunner = 1
    }
}
