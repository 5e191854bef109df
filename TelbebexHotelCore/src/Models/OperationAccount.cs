/*
 * Describes one account of an operation: which customer, company or tour operator company pays,
 * under which package and price list, and the lines it holds in AccountDetails. Each single link
 * pairs an id with a navigation property that is not a DataMember, so only the id is serialized.
 * AccountDetails is a DataMember and is serialized whole. Interface properties forward to the
 * concrete ones, casting with as so that a value of another implementing type becomes null.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Model;
    using Telbebex.Core.Models;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// An account of an operation: who pays for which lines.
    /// </summary>
    [DataContract]
    public class OperationAccount : IOperationAccount
    {
        public OperationAccount()
        {
            // Collections start empty so callers can add to them before saving.
            this.AccountDetails = new HashSet<OperationAccountDetail>();
        }

        [DataMember]
        [Key]
        public int OperationAccountId { get; set; }

        [DataMember]
        public OperationAccountType OperationAccountType { get; set; }

        [DataMember]
        public int StatusId { get; set; }

        /// <summary>
        /// The status navigation is named EntityStatus but is exposed through the interface as
        /// Status. StatusId is a non-nullable int, so every account carries a status id, 0 if never
        /// set.
        /// </summary>
        public virtual Status EntityStatus { get; set; }

        IStatus IOperationAccount.Status
        {
            get { return this.EntityStatus; }
            set { this.EntityStatus = value as Status; }
        }

        [DataMember]
        public int MainObjectId { get; set; }

        [DataMember]
        public int? OperationId { get; set; }

        /// <summary>
        /// Operation is reached through the nullable OperationId, so an account may exist without
        /// an operation. It can also point to an OperationGroup, whose OperationAccountId points
        /// back; the two ids are stored separately.
        /// </summary>
        public virtual Operation Operation { get; set; }

        IOperation IOperationAccount.Operation
        {
            get { return this.Operation; }
            set { this.Operation = value as Operation; }
        }

        [DataMember]
        public int? CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        ICustomer IOperationAccount.Customer
        {
            get { return this.Customer; }
            set { this.Customer = value as Customer; }
        }

        [DataMember]
        public int? CompanyId { get; set; }

        public virtual Company Company { get; set; }

        ICompany IOperationAccount.Company
        {
            get { return this.Company; }
            set { this.Company = value as Company; }
        }

        /// <summary>
        /// Company and TourOperatorCompany are two separate links to the same Company type, each
        /// with its own id.
        /// </summary>
        [DataMember]
        public int? TourOperatorCompanyId { get; set; }

        public virtual Company TourOperatorCompany { get; set; }

        ICompany IOperationAccount.TourOperatorCompany
        {
            get { return this.TourOperatorCompany; }
            set { this.TourOperatorCompany = value as Company; }
        }

        [DataMember]
        public int? OperationGroupId { get; set; }

        public virtual OperationGroup OperationGroup { get; set; }

        IOperationGroup IOperationAccount.OperationGroup
        {
            get { return this.OperationGroup; }
            set { this.OperationGroup = value as OperationGroup; }
        }

        [DataMember]
        public int? PackageId { get; set; }

        public virtual Package Package { get; set; }

        IPackage IOperationAccount.Package
        {
            get { return this.Package; }
            set { this.Package = value as Package; }
        }

        [DataMember]
        public int? PricelistId { get; set; }

        public virtual Pricelist Pricelist { get; set; }

        IPricelist IOperationAccount.Pricelist
        {
            get { return this.Pricelist; }
            set { this.Pricelist = value as Pricelist; }
        }

        /// <summary>
        /// CheckOutDate belongs to this account and is separate from Operation.CheckoutDate. Note
        /// the different casing of the two names.
        /// </summary>
        [DataMember]
        public DateTime? CheckOutDate { get; set; }

        [DataMember]
        public virtual ICollection<OperationAccountDetail> AccountDetails { get; set; }

        ICollection<IOperationAccountDetail> IOperationAccount.AccountDetails
        {
            get { return CollectionAdapter<IOperationAccountDetail, OperationAccountDetail>.Of(this.AccountDetails); }
            // The setter swaps AccountDetails for what From returns, dropping the HashSet made in
            // the constructor.
            set { this.AccountDetails = CollectionAdapter<IOperationAccountDetail, OperationAccountDetail>.From(value); }
        }
    }
}
