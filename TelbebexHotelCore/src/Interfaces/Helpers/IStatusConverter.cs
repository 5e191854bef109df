using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Helpers
{
    /// <summary>
    /// Converts the booking statuses the channel managers send into operation state types.
    /// </summary>
    public interface IStatusConverter
    {
        /// <summary>
        /// Converts a Quendoo booking status.
        /// </summary>
        OperationStateType GetRevisionStatus(string status);

        /// <summary>
        /// Converts a HotelRunner reservation state.
        /// </summary>
        OperationStateType GetHRRevisionStatus(string status);
    }
}
