/*
 * Data-contract entity for a spa appointment: a date with start and end times, an amount and a
 * description. Nullable keys link it to premises, an employee, a customer, a state and an
 * operation. Each link pairs a serialized key with an unserialized virtual navigation, and the
 * explicit interface properties expose that navigation through an as-cast.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A spa appointment: premises, employee and customer at a time.
    /// </summary>
    [DataContract]
    public class SpaOperation : ISpaOperation
    {
        [DataMember]
        [Key]
        public int SpaOperationId { get; set; }

        /// <summary>
        /// The times of day are kept as separate TimeSpan values, so a start at 14:30 is Date plus
        /// a StartTime of 14:30.
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public TimeSpan StartTime { get; set; }

        [DataMember]
        public TimeSpan EndTime { get; set; }

        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int? PremisesId { get; set; }

        public virtual Premises Premises { get; set; }

        IPremises ISpaOperation.Premises
        {
            get { return this.Premises; }
            set { this.Premises = value as Premises; }
        }

        [DataMember]
        public int? EmployeeId { get; set; }

        public virtual Employee Employee { get; set; }

        IEmployee ISpaOperation.Employee
        {
            get { return this.Employee; }
            set { this.Employee = value as Employee; }
        }

        [DataMember]
        public int? CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        ICustomer ISpaOperation.Customer
        {
            get { return this.Customer; }
            set { this.Customer = value as Customer; }
        }

        /// <summary>
        /// The key is named OperationStateId while its navigation is named State, unlike the other
        /// pairs here, where key and navigation share a name.
        /// </summary>
        [DataMember]
        public int? OperationStateId { get; set; }

        public virtual OperationState State { get; set; }

        IOperationState ISpaOperation.State
        {
            get { return this.State; }
            set { this.State = value as OperationState; }
        }

        [DataMember]
        public int? OperationId { get; set; }

        public virtual Operation Operation { get; set; }

        IOperation ISpaOperation.Operation
        {
            get { return this.Operation; }
            set { this.Operation = value as Operation; }
        }
    }
}
