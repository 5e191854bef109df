using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    /// <summary>
    /// Represents date range update data transfer object
    /// </summary>
    public class DateRangeUpdateDTO
    {
        /// <summary>
        /// Gets or sets room code
        /// </summary>
        public string RoomCode { get; set; }

        /// <summary>
        /// Gets or sets rate code
        /// </summary>
        public string RateCode { get; set; }

        /// <summary>
        /// Gets or sets channel codes
        /// </summary>
        public List<string> ChannelCodes { get; set; }

        /// <summary>
        /// Gets or sets start date
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets end date
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Gets or sets availability
        /// </summary>
        public string Availability { get; set; }

        /// <summary>
        /// Gets or sets price
        /// </summary>
        public decimal Price { get; set; }
    }
}
