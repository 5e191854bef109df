using System;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// One charge on an operation account.
    /// </summary>
    public interface IOperationAccountDetail
    {
        int OperationAccountDetailId { get; set; }

        IStatus Status { get; set; }

        int StatusId { get; set; }

        DateTime Date { get; set; }

        IOperationItem OperationItem { get; set; }

        decimal Price { get; set; }

        /// <summary>
        /// When set, charged instead of <see cref="Price"/>.
        /// </summary>
        decimal? CustomPrice { get; set; }

        decimal Quantity { get; set; }

        decimal? PriceRulesAmount { get; set; }

        /// <summary>
        /// Set when the charge is an advance payment rather than a service.
        /// </summary>
        IPrepayment Prepayment { get; set; }

        ICollection<IOperationPayment> Payments { get; set; }

        int MainObjectId { get; set; }

        bool IsFromPackage { get; set; }

        ICollection<IOperationDetail> OperationDetails { get; set; }

        IOperationAccount OperationAccount { get; set; }
    }
}
