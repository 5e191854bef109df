using Telbebex.Framework.Core.Common.ToolBar;

namespace Telbebex.Hotel.Desktop.Core.Common.Constants
{
    /// <summary>
    /// The names of the hotel program's tool bar items, beside the framework's own.
    /// </summary>
    public class ToolBar : ToolBarBase
    {
        /// <summary>
        /// Opens the channel manager page with the bookings waiting to become reservations.
        /// </summary>
        public const string ChannelManagerReservations = "ChannelManagerReservations";
    }
}
