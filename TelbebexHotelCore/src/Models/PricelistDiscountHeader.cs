/*
 * Ties a discount, by the non-nullable PricelistDiscountId, to an optional attribute. The
 * attribute is serialized as its id only, and setting it through the interface with a type other
 * than Attribute stores null.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A header of a price list discount: the attribute it is for.
    /// </summary>
    [DataContract]
    public class PricelistDiscountHeader : IPricelistDiscountHeader
    {
        [DataMember]
        [Key]
        public int PricelistDiscountHeaderId { get; set; }

        [DataMember]
        public int PricelistDiscountId { get; set; }

        [DataMember]
        public int? AttributeId { get; set; }

        public virtual Attribute Attribute { get; set; }

        IAttribute IPricelistDiscountHeader.Attribute
        {
            get { return this.Attribute; }
            set { this.Attribute = value as Attribute; }
        }
    }
}
