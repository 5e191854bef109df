/*
 * Data-contract entity for one price of a service or item, referenced by a non-nullable
 * ServiceAndItemId with no navigation back to it.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A price of a service or item.
    /// </summary>
    [DataContract]
    public class ServiceAndItemPrice : IServiceAndItemPrice
    {
        [DataMember]
        [Key]
        public int ServiceAndItemPriceId { get; set; }

        [DataMember]
        public int ServiceAndItemId { get; set; }

        [DataMember]
        public decimal PriceValue { get; set; }
    }
}
