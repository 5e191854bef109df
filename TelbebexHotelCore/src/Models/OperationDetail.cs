/*
 * Describes one detail of an operation on one date: a guest (Customer) or item, with an optional
 * bed type, an optional link to the account line that covers it, and description texts. It has no
 * constructor and no collections. Every link is a nullable id plus a navigation property that
 * DataContract serialization skips. Interface properties forward to the concrete ones, casting
 * with as, so values of other implementing types become null.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Model;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A detail of an operation: a guest or item on one date.
    /// </summary>
    [DataContract]
    public class OperationDetail : IOperationDetail
    {
        [DataMember]
        [Key]
        public int OperationDetailId { get; set; }

        [DataMember]
        public int StatusId { get; set; }

        public virtual Status EntityStatus { get; set; }

        IStatus IOperationDetail.Status
        {
            get { return this.EntityStatus; }
            set { this.EntityStatus = value as Status; }
        }

        [DataMember]
        public int MainObjectId { get; set; }

        /// <summary>
        /// Date is a non-nullable DateTime, so an unset detail has DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public int? OperationId { get; set; }

        public virtual Operation Operation { get; set; }

        IOperation IOperationDetail.Operation
        {
            get { return this.Operation; }
            set { this.Operation = value as Operation; }
        }

        [DataMember]
        public int? OperationItemId { get; set; }

        public virtual OperationItem OperationItem { get; set; }

        IOperationItem IOperationDetail.OperationItem
        {
            get { return this.OperationItem; }
            set { this.OperationItem = value as OperationItem; }
        }

        /// <summary>
        /// OperationAccountDetailId ties the detail to one account line;
        /// OperationAccountDetail.OperationDetails is the other side of that link.
        /// </summary>
        [DataMember]
        public int? OperationAccountDetailId { get; set; }

        public virtual OperationAccountDetail OperationAccountDetail { get; set; }

        IOperationAccountDetail IOperationDetail.OperationAccountDetail
        {
            get { return this.OperationAccountDetail; }
            set { this.OperationAccountDetail = value as OperationAccountDetail; }
        }

        [DataMember]
        public int? CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        ICustomer IOperationDetail.Customer
        {
            get { return this.Customer; }
            set { this.Customer = value as Customer; }
        }

        [DataMember]
        public int? AccomodationBedTypeId { get; set; }

        public virtual AccomodationBedType AccomodationBedType { get; set; }

        IAccomodationBedType IOperationDetail.AccomodationBedType
        {
            get { return this.AccomodationBedType; }
            set { this.AccomodationBedType = value as AccomodationBedType; }
        }

        /// <summary>
        /// IsCustom and CustomDescription sit beside Description. This class does not choose
        /// between them; that is left to the code that reads them.
        /// </summary>
        [DataMember]
        public bool IsCustom { get; set; }

        [DataMember]
        public string CustomDescription { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string NameInForeignLanguage { get; set; }
    }
}
