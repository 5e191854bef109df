/*
 * Holds only a key and a payment kind. The kind uses PaymentTypeType, the same enum as
 * OperationPayment.Type, not PaymentType.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Common;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A payment document.
    /// </summary>
    [DataContract]
    public class PaymentDocument : IPaymentDocument
    {
        [DataMember]
        [Key]
        public int PaymentDocumentId { get; set; }

        [DataMember]
        public PaymentTypeType PaymentType { get; set; }
    }
}
