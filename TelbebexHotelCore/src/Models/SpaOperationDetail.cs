/*
 * Data-contract entity for one service line of a spa appointment. Nullable keys link a
 * SpaOperation to an OperationItem, and the as-cast interface properties store null for other
 * implementations.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A service given in a spa appointment.
    /// </summary>
    [DataContract]
    public class SpaOperationDetail : ISpaOperationDetail
    {
        [DataMember]
        [Key]
        public int SpaOperationDetailId { get; set; }

        /// <summary>
        /// Because the key is nullable, a detail can exist without an appointment. SpaOperation
        /// holds no collection of its details.
        /// </summary>
        [DataMember]
        public int? SpaOperationId { get; set; }

        public virtual SpaOperation SpaOperation { get; set; }

        ISpaOperation ISpaOperationDetail.SpaOperation
        {
            get { return this.SpaOperation; }
            set { this.SpaOperation = value as SpaOperation; }
        }

        [DataMember]
        public int? OperationItemId { get; set; }

        public virtual OperationItem OperationItem { get; set; }

        IOperationItem ISpaOperationDetail.OperationItem
        {
            get { return this.OperationItem; }
            set { this.OperationItem = value as OperationItem; }
        }
    }
}
