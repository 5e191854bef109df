/*
 * Describes one dated accommodation line of an operation, linking it to the operation, the item it
 * is on, the guest and the bed type.
 */
using System;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// One night of accommodation of an operation, with the guest who takes it.
    /// </summary>
    public interface IOperationDetail
    {
        IStatus Status { get; set; }

        int StatusId { get; set; }

        int MainObjectId { get; set; }

        DateTime Date { get; set; }

        IOperation Operation { get; set; }

        IOperationItem OperationItem { get; set; }

        /// <summary>
        /// The account charge the night is billed through; IOperationAccountDetail lists such
        /// details back in its OperationDetails.
        /// </summary>
        IOperationAccountDetail OperationAccountDetail { get; set; }

        ICustomer Customer { get; set; }

        IAccomodationBedType AccomodationBedType { get; set; }

        bool IsCustom { get; set; }

        string CustomDescription { get; set; }

        string Description { get; set; }

        string NameInForeignLanguage { get; set; }
    }
}
