using System;
using System.Collections.Generic;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Helpers
{
    /// <summary>
    /// What a reservation made from an online booking is filled with.
    /// </summary>
    public interface IInitializeOperationOptionsExtended
    {
        OnlineReservationType Type { get; set; }

        string ExternalReservationNumber { get; set; }

        DateTime FromDate { get; set; }

        DateTime ToDate { get; set; }

        /// <summary>
        /// Gets or sets the state the operation is made in.
        /// </summary>
        OperationStateType OperationType { get; set; }

        ICustomer Titular { get; set; }

        string AdditionalInfo { get; set; }

        string Reference { get; set; }

        IPricelist Pricelist { get; set; }

        IPackage Package { get; set; }

        int CustomersCount { get; set; }

        IEnumerable<ICustomer> Customers { get; set; }

        IEnumerable<IExtendedPaymentPlan> Advances { get; set; }

        bool IsGroupReservation { get; set; }

        /// <summary>
        /// Gets or sets the amount in the program's default currency.
        /// </summary>
        decimal? TotalAmount { get; set; }

        Dictionary<DateTime, decimal> DailyPrices { get; set; }

        IEnumerable<IService> Services { get; set; }

        int? BookingId { get; set; }

        int? BookingItemId { get; set; }

        string RevisionId { get; set; }

        DateTime? LastModifiedDate { get; set; }
    }
}
