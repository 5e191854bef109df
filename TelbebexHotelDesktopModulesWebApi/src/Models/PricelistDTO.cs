using Telbebex.Hotel.Core.Interfaces.DataTransferObjects;
using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Data transfer object for pricelists
    /// </summary>
    public class PricelistDTO : IPricelistDTO
    {
        /// <summary>
        /// Gets or sets the identifier of a desktop operation
        /// </summary>
        public int OperationId { get; set; }

        /// <summary>
        /// Gets or sets the check-in date and time
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary>
        /// Gets or sets the check-out date and time
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Gets or sets the identifier of a desktop pricelist
        /// </summary>
        public int PricelistId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of a desktop hotel room
        /// </summary>
        public int RoomId { get; set; }

        /// <summary>
        /// Gets or sets the number of adult guests
        /// </summary>
        public int Adults { get; set; }

        /// <summary>
        /// Gets or sets the ages of children
        /// </summary>
        public List<int> Children { get; set; }
    }
}
