/*
 * Describes an account of an operation that charges are posted to: AccountDetails holds the
 * charges, and each IOperationAccountDetail points back through OperationAccount and carries its
 * own payments.
 */
using System;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An account of an operation, kept for the room or for one guest.
    /// </summary>
    public interface IOperationAccount
    {
        OperationAccountType OperationAccountType { get; set; }

        IStatus Status { get; set; }

        int StatusId { get; set; }

        int MainObjectId { get; set; }

        IOperation Operation { get; set; }

        ICustomer Customer { get; set; }

        /// <summary>
        /// Both this and TourOperatorCompany use an ICompany that is not the Quendoo booking
        /// company, whose namespace is not imported here.
        /// </summary>
        ICompany Company { get; set; }

        ICompany TourOperatorCompany { get; set; }

        IOperationGroup OperationGroup { get; set; }

        IPackage Package { get; set; }

        IPricelist Pricelist { get; set; }

        DateTime? CheckOutDate { get; set; }

        ICollection<IOperationAccountDetail> AccountDetails { get; set; }
    }
}
