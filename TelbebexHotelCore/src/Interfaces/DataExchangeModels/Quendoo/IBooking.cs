using System;
using System.Collections.Generic;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// A booking (one revision of it) received from a channel manager.
    /// </summary>
    public interface IBooking
    {
        string RevisionId { get; set; }

        string RevisionNumber { get; set; }

        int BookingId { get; set; }

        int ExternalLocationId { get; set; }

        /// <summary>
        /// Gets or sets the main object id of the booking's location.
        /// </summary>
        int LocationMainId { get; set; }

        string BookingPlatformName { get; set; }

        int? BookingModuleId { get; set; }

        /// <summary>
        /// Gets or sets the OTA code of the booking source, which names its image.
        /// </summary>
        string BsOtaCode { get; set; }

        string BsOtaBookingId { get; set; }

        string Status { get; set; }

        string PaymentStatus { get; set; }

        DateTime CheckinDate { get; set; }

        DateTime CheckoutDate { get; set; }

        decimal TotalAmount { get; set; }

        string Currency { get; set; }

        DateTime CreatedDateTime { get; set; }

        string AdminNotes { get; set; }

        string AdditionalNotes { get; set; }

        IClient Client { get; set; }

        IEnumerable<IBookingItem> BookingItems { get; set; }

        IEnumerable<IPaymentPlan> PaymentPlans { get; set; }

        /// <summary>
        /// Gets or sets the locations the booking may be placed in; null means the location of
        /// <see cref="LocationMainId"/>.
        /// </summary>
        IEnumerable<ILocation> Locations { get; set; }

        OnlineReservationType Type { get; set; }

        DateTime? LastModifiedDate { get; set; }
    }
}
