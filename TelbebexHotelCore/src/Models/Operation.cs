/*
 * Holds one stay or reservation record: its dates, guest counts and amount, optional links to a
 * state, a reservation, an item and a group, and sets of accounts, details and spa operations.
 * Each single link pairs an id with a navigation property. Only the id carries [DataMember], so a
 * DataContractSerializer sends just the id, while the three collections are members and travel as
 * whole object graphs. Every interface-typed property maps onto the concrete one: single links
 * cast with as, and collections go through CollectionAdapter's Of and From.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// An operation: a stay or a reservation, with its accounts and details.
    /// </summary>
    [DataContract]
    public class Operation : IOperation
    {
        /// <summary>
        /// The three sets are HashSets of classes that do not override Equals. Adding the same
        /// instance twice keeps one entry, but two separate instances with the same id both stay.
        /// </summary>
        public Operation()
        {
            // Collections start empty so callers can add to them before saving.
            this.Accounts = new HashSet<OperationAccount>();
            this.OperationDetails = new HashSet<OperationDetail>();
            this.SpaOperations = new HashSet<SpaOperation>();
        }

        [DataMember]
        [Key]
        public int OperationId { get; set; }

        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public OperationType OperationType { get; set; }

        [DataMember]
        public int? OperationStateId { get; set; }

        public virtual OperationState State { get; set; }

        IOperationState IOperation.State
        {
            get { return this.State; }
            // as gives null for any IOperationState that is not an OperationState, so such a value
            // clears the link instead of throwing.
            set { this.State = value as OperationState; }
        }

        [DataMember]
        public int? ReservationId { get; set; }

        public virtual Reservation Reservation { get; set; }

        IReservation IOperation.Reservation
        {
            get { return this.Reservation; }
            set { this.Reservation = value as Reservation; }
        }

        [DataMember]
        public int? OperationItemId { get; set; }

        public virtual OperationItem OperationItem { get; set; }

        IOperationItem IOperation.OperationItem
        {
            get { return this.OperationItem; }
            set { this.OperationItem = value as OperationItem; }
        }

        [DataMember]
        public DateTime FromDate { get; set; }

        [DataMember]
        public DateTime ToDate { get; set; }

        /// <summary>
        /// CheckinDate and CheckoutDate are nullable and stay null until set. FromDate and ToDate
        /// always hold a value, which is DateTime.MinValue if never assigned.
        /// </summary>
        [DataMember]
        public DateTime? CheckinDate { get; set; }

        [DataMember]
        public DateTime? CheckoutDate { get; set; }

        [DataMember]
        public int AdultsNumber { get; set; }

        [DataMember]
        public int ChildrenNumber { get; set; }

        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public virtual ICollection<OperationAccount> Accounts { get; set; }

        ICollection<IOperationAccount> IOperation.Accounts
        {
            get { return CollectionAdapter<IOperationAccount, OperationAccount>.Of(this.Accounts); }
            // The setter replaces Accounts with whatever From returns, so the HashSet made in the
            // constructor is dropped.
            set { this.Accounts = CollectionAdapter<IOperationAccount, OperationAccount>.From(value); }
        }

        [DataMember]
        public virtual ICollection<OperationDetail> OperationDetails { get; set; }

        ICollection<IOperationDetail> IOperation.OperationDetails
        {
            get { return CollectionAdapter<IOperationDetail, OperationDetail>.Of(this.OperationDetails); }
            set { this.OperationDetails = CollectionAdapter<IOperationDetail, OperationDetail>.From(value); }
        }

        /// <summary>
        /// MainObjectId is a non-nullable int, unlike the other ids here, so it reads 0 until set.
        /// </summary>
        [DataMember]
        public int MainObjectId { get; set; }

        [DataMember]
        public virtual ICollection<SpaOperation> SpaOperations { get; set; }

        ICollection<ISpaOperation> IOperation.SpaOperations
        {
            get { return CollectionAdapter<ISpaOperation, SpaOperation>.Of(this.SpaOperations); }
            set { this.SpaOperations = CollectionAdapter<ISpaOperation, SpaOperation>.From(value); }
        }

        [DataMember]
        public int? OperationGroupId { get; set; }

        public virtual OperationGroup OperationGroup { get; set; }

        IOperationGroup IOperation.OperationGroup
        {
            get { return this.OperationGroup; }
            set { this.OperationGroup = value as OperationGroup; }
        }
    }
}
