using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.DataTransferObjects
{
    /// <summary>
    /// The stay a total price is asked for: dates, pricelist, room and guests.
    /// </summary>
    public interface IPricelistDTO
    {
        int OperationId { get; set; }

        DateTime FromDate { get; set; }

        DateTime ToDate { get; set; }

        int PricelistId { get; set; }

        /// <summary>
        /// Gets or sets the id of the room type.
        /// </summary>
        int RoomId { get; set; }

        int Adults { get; set; }

        /// <summary>
        /// Gets or sets the ages of the children.
        /// </summary>
        List<int> Children { get; set; }
    }
}
