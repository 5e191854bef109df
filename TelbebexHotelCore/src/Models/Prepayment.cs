/*
 * A prepaid amount with an optional payment document and the set of payments it is made of, which
 * starts as an empty HashSet.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A prepayment, with its payment document and the payments it is made of.
    /// </summary>
    [DataContract]
    public class Prepayment : IPrepayment
    {
        public Prepayment()
        {
            // Collections start empty so callers can add to them before saving.
            this.OperationPayments = new HashSet<OperationPayment>();
        }

        [DataMember]
        [Key]
        public int PrepaymentId { get; set; }

        /// <summary>
        /// Amount is stored on its own and is not summed from OperationPayments here, so the two
        /// can differ unless callers keep them equal.
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public int? PaymentDocumentId { get; set; }

        public virtual PaymentDocument PaymentDocument { get; set; }

        IPaymentDocument IPrepayment.PaymentDocument
        {
            get { return this.PaymentDocument; }
            set { this.PaymentDocument = value as PaymentDocument; }
        }

        [DataMember]
        public virtual ICollection<OperationPayment> OperationPayments { get; set; }

        ICollection<IOperationPayment> IPrepayment.OperationPayments
        {
            get { return CollectionAdapter<IOperationPayment, OperationPayment>.Of(this.OperationPayments); }
            // The setter replaces OperationPayments with what From returns;
            // OperationPayment.PrepaymentId is the back link.
            set { this.OperationPayments = CollectionAdapter<IOperationPayment, OperationPayment>.From(value); }
        }
    }
}
