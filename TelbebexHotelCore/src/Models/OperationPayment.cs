/*
 * Records one payment on an account line: date, amount, sign, rate, optional currency, two payment
 * kinds, the line it belongs to, a prepayment id and a void flag. The status, currency and line
 * are serialized as ids only.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Model;
    using Telbebex.Core.Models;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A payment made on an account line.
    /// </summary>
    [DataContract]
    public class OperationPayment : IOperationPayment
    {
        [DataMember]
        [Key]
        public int OperationPaymentId { get; set; }

        [DataMember]
        public int StatusId { get; set; }

        public virtual Status EntityStatus { get; set; }

        IStatus IOperationPayment.Status
        {
            get { return this.EntityStatus; }
            set { this.EntityStatus = value as Status; }
        }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        /// Sign is stored apart from Amount. This class applies neither Sign nor Rate, so totals
        /// depend on how the reading code combines them.
        /// </summary>
        [DataMember]
        public int Sign { get; set; }

        [DataMember]
        public decimal Rate { get; set; }

        [DataMember]
        public int? CurrencyId { get; set; }

        public virtual Currency Currency { get; set; }

        ICurrency IOperationPayment.Currency
        {
            get { return this.Currency; }
            set { this.Currency = value as Currency; }
        }

        /// <summary>
        /// Type and PaymentType hold two different enums, PaymentTypeType and PaymentType; the
        /// property named PaymentType holds the second.
        /// </summary>
        [DataMember]
        public PaymentTypeType Type { get; set; }

        [DataMember]
        public PaymentType PaymentType { get; set; }

        [DataMember]
        public int? OperationAccountDetailId { get; set; }

        public virtual OperationAccountDetail OperationAccountDetail { get; set; }

        IOperationAccountDetail IOperationPayment.OperationAccountDetail
        {
            get { return this.OperationAccountDetail; }
            set { this.OperationAccountDetail = value as OperationAccountDetail; }
        }

        /// <summary>
        /// PrepaymentId has no navigation property here, so reaching the Prepayment needs a lookup
        /// by id. Prepayment.OperationPayments holds the reverse side.
        /// </summary>
        [DataMember]
        public int? PrepaymentId { get; set; }

        [DataMember]
        public bool IsVoid { get; set; }
    }
}
