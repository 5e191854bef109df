/*
 * Describes an operation, the record that ties a reservation or stay to an operation item from
 * FromDate to ToDate. Accounts, nightly details and spa operations hang off it as collections, and
 * IOperationAccount and IOperationDetail point back through their own Operation property.
 */
using System;
using System.Collections.Generic;
using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An operation: a reservation or a stay on an operation item.
    /// </summary>
    public interface IOperation
    {
        string Number { get; set; }

        OperationType OperationType { get; set; }

        IOperationState State { get; set; }

        IReservation Reservation { get; set; }

        IOperationItem OperationItem { get; set; }

        DateTime FromDate { get; set; }

        DateTime ToDate { get; set; }

        /// <summary>
        /// Nullable, unlike FromDate and ToDate, which are always present.
        /// </summary>
        DateTime? CheckinDate { get; set; }

        DateTime? CheckoutDate { get; set; }

        int AdultsNumber { get; set; }

        int ChildrenNumber { get; set; }

        decimal Amount { get; set; }

        ICollection<IOperationAccount> Accounts { get; set; }

        ICollection<IOperationDetail> OperationDetails { get; set; }

        int MainObjectId { get; set; }

        ICollection<ISpaOperation> SpaOperations { get; set; }

        IOperationGroup OperationGroup { get; set; }
    }
}
