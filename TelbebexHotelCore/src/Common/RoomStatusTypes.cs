using System;

namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Statuses of a room; a room can hold several at once.
    /// </summary>
    [Flags]
    public enum RoomStatusTypes
    {
        Busy = 1,

        Hovekeeping = 2,

        NeedsCleaning = 4,

        Undone = 8
    }
}
