namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Whether a room can take a stay for a period.
    /// </summary>
    public enum RoomAvailabilityType
    {
        /// <summary>
        /// No other stay overlaps the period.
        /// </summary>
        Available = 0,

        /// <summary>
        /// Another stay overlaps the period: the room is already booked.
        /// </summary>
        Booked = 1
    }
}
