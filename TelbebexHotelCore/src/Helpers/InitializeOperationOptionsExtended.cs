using System;
using System.Collections.Generic;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Helpers
{
    /// <summary>
    /// What a reservation made from an online booking is filled with.
    /// </summary>
    public class InitializeOperationOptionsExtended : IInitializeOperationOptionsExtended
    {
        public OnlineReservationType Type { get; set; }

        public string ExternalReservationNumber { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        /// <summary>
        /// Gets or sets the state the operation is made in.
        /// </summary>
        public OperationStateType OperationType { get; set; }

        public ICustomer Titular { get; set; }

        public string AdditionalInfo { get; set; }

        public string Reference { get; set; }

        public IPricelist Pricelist { get; set; }

        public IPackage Package { get; set; }

        public int CustomersCount { get; set; }

        public IEnumerable<ICustomer> Customers { get; set; }

        public IEnumerable<IExtendedPaymentPlan> Advances { get; set; }

        public bool IsGroupReservation { get; set; }

        /// <summary>
        /// Gets or sets the amount in the program's default currency.
        /// </summary>
        public decimal? TotalAmount { get; set; }

        public Dictionary<DateTime, decimal> DailyPrices { get; set; }

        public IEnumerable<IService> Services { get; set; }

        public int? BookingId { get; set; }

        public int? BookingItemId { get; set; }

        public string RevisionId { get; set; }

        public DateTime? LastModifiedDate { get; set; }
    }
}
