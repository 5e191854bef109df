using System;
using System.Collections.Generic;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;

namespace Telbebex.Hotel.Core.Interfaces.Helpers
{
    /// <summary>
    /// The data of a reservation made or edited from outside the desktop program, from which the
    /// operations service makes the reservation.
    /// </summary>
    public interface IMobileReservationDTO
    {
        /// <summary>
        /// Gets or sets the id of the operation being edited, or 0 for a new reservation.
        /// </summary>
        int OperationId { get; set; }

        /// <summary>
        /// Gets or sets the MainObjectId of the room.
        /// </summary>
        int OperationItemId { get; set; }

        DateTime FromDate { get; set; }

        DateTime ToDate { get; set; }

        int AdultsCount { get; set; }

        string CustomerName { get; set; }

        decimal Price { get; set; }

        int PricelistId { get; set; }

        int PackageId { get; set; }

        string AdditionalInfo { get; set; }

        string Reference { get; set; }

        List<IChildModel> Children { get; set; }

        /// <summary>
        /// Gets or sets the online booking the reservation is made from, or null.
        /// </summary>
        IBooking Booking { get; set; }

        IEnumerable<IService> Services { get; set; }

        /// <summary>
        /// Gets or sets the advances paid for the reservation, each under its VAT group.
        /// </summary>
        IEnumerable<IExtendedPaymentPlan> Advances { get; set; }
    }
}
