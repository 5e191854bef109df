/*
 * Models one line of an account: an item on a date, with its price, optional custom price,
 * quantity and price rules amount, plus the payments and operation details tied to it. It
 * implements both IOperationAccountDetail and IAuditableEntity, and the Status of both interfaces
 * maps to the same EntityStatus. The relation-change, graph-copy and Clone members of the
 * auditable side return fixed values, so a caller of Clone gets null, not a copy.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Core.Interfaces.Common;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Model;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A line of an account: one item on one date, with its payments.
    /// </summary>
    [DataContract]
    public class OperationAccountDetail : IOperationAccountDetail, IAuditableEntity
    {
        public OperationAccountDetail()
        {
            // Collections start empty so callers can add to them before saving.
            this.Payments = new HashSet<OperationPayment>();
            this.OperationDetails = new HashSet<OperationDetail>();
        }

        [DataMember]
        [Key]
        public int OperationAccountDetailId { get; set; }

        [DataMember]
        public int StatusId { get; set; }

        public virtual Status EntityStatus { get; set; }

        IStatus IOperationAccountDetail.Status
        {
            get { return this.EntityStatus; }
            set { this.EntityStatus = value as Status; }
        }

        /// <summary>
        /// Two explicit Status implementations are needed because the same property name comes from
        /// two interfaces. Both read and write EntityStatus, so setting one changes the other.
        /// </summary>
        IStatus IAuditableEntity.Status
        {
            get { return this.EntityStatus; }
            set { this.EntityStatus = value as Status; }
        }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public int? OperationItemId { get; set; }

        public virtual OperationItem OperationItem { get; set; }

        IOperationItem IOperationAccountDetail.OperationItem
        {
            get { return this.OperationItem; }
            set { this.OperationItem = value as OperationItem; }
        }

        [DataMember]
        public decimal Price { get; set; }

        /// <summary>
        /// CustomPrice and PriceRulesAmount are nullable, so null means no value, which is distinct
        /// from 0. Price and Quantity are always present and default to 0.
        /// </summary>
        [DataMember]
        public decimal? CustomPrice { get; set; }

        [DataMember]
        public decimal Quantity { get; set; }

        [DataMember]
        public decimal? PriceRulesAmount { get; set; }

        /// <summary>
        /// PrepaymentId is nullable, so a line need not come from a prepayment.
        /// </summary>
        [DataMember]
        public int? PrepaymentId { get; set; }

        public virtual Prepayment Prepayment { get; set; }

        IPrepayment IOperationAccountDetail.Prepayment
        {
            get { return this.Prepayment; }
            set { this.Prepayment = value as Prepayment; }
        }

        [DataMember]
        public virtual ICollection<OperationPayment> Payments { get; set; }

        ICollection<IOperationPayment> IOperationAccountDetail.Payments
        {
            get { return CollectionAdapter<IOperationPayment, OperationPayment>.Of(this.Payments); }
            set { this.Payments = CollectionAdapter<IOperationPayment, OperationPayment>.From(value); }
        }

        [DataMember]
        public int MainObjectId { get; set; }

        [DataMember]
        public bool IsFromPackage { get; set; }

        /// <summary>
        /// This collection and OperationDetail.OperationAccountDetailId describe the same link from
        /// both sides. Nothing in this class keeps the two in step.
        /// </summary>
        [DataMember]
        public virtual ICollection<OperationDetail> OperationDetails { get; set; }

        ICollection<IOperationDetail> IOperationAccountDetail.OperationDetails
        {
            get { return CollectionAdapter<IOperationDetail, OperationDetail>.Of(this.OperationDetails); }
            set { this.OperationDetails = CollectionAdapter<IOperationDetail, OperationDetail>.From(value); }
        }

        [DataMember]
        public int? OperationAccountId { get; set; }

        /// <summary>
        /// OperationAccountId is nullable, so a line may exist outside any account.
        /// </summary>
        public virtual OperationAccount OperationAccount { get; set; }

        IOperationAccount IOperationAccountDetail.OperationAccount
        {
            get { return this.OperationAccount; }
            set { this.OperationAccount = value as OperationAccount; }
        }

        public bool IsRelationalPropChanged
        {
            get
            {
                // Account lines keep no record of changed relations.
                return false;
            }
        }

        public bool IsContextObjectHasACopyInTheGraph
        {
            get
            {
                // Account lines are never copied into a graph.
                return false;
            }
        }

        public object Clone()
        {
            // Account lines are never cloned.
            return null;
        }
    }
}
