using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Model;
using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for reservation
    /// </summary>
    public class ReservationDTO
    {
        /// <summary>
        /// Gets or sets booking
        /// </summary>
        public IBooking Booking { get; set; }

        /// <summary>
        /// Gets or sets date when reservation starts
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary>
        /// Gets or sets date when reservation ends
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Gets or sets reservation titular name
        /// </summary>
        public string TitularName { get; set; }

        /// <summary>
        /// Gets or sets rooms number for reservation
        /// </summary>
        public int RoomsNumber { get; set; }

        /// <summary>
        /// Gets or sets location for reservation
        /// </summary>
        public ILocation Location { get; set; }

        /// <summary>
        /// Gets or sets room extended type for reservation
        /// </summary>
        public IRoomExtendedType RoomType { get; set; }

        /// <summary>
        /// Gets or sets  reservation type
        /// </summary>
        public OnlineReservationType Type { get; set; }
    }
}
