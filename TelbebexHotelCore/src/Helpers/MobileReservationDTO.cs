/*
 * Carries the fields of one reservation between the mobile app or an online booking and the code
 * that makes or edits it; every member is a plain auto-property with a public setter and no
 * checks, so values are stored exactly as assigned.
 */
using System;
using System.Collections.Generic;
using Telbebex.Hotel.Core.Interfaces;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;

namespace Telbebex.Hotel.Core.Helpers
{
    /// <summary>
    /// The data of a reservation made or edited from the mobile app or an online booking.
    /// </summary>
    public class MobileReservationDTO : IMobileReservationDTO
    {
        public int OperationId { get; set; }

        public int OperationItemId { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public int AdultsCount { get; set; }

        public string CustomerName { get; set; }

        public decimal Price { get; set; }

        public int PricelistId { get; set; }

        public int PackageId { get; set; }

        public string AdditionalInfo { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// A List rather than a read-only sequence, so holders can add or remove children in place.
        /// </summary>
        public List<IChildModel> Children { get; set; }

        public IBooking Booking { get; set; }

        public IEnumerable<IService> Services { get; set; }

        public IEnumerable<IExtendedPaymentPlan> Advances { get; set; }
    }
}
