/*
 * A discount of one price list, found by the non-nullable PricelistId. Its headers are held in a
 * HashSet that starts empty and is a DataMember, so serializing the discount sends all headers.
 * IPricelistDiscount sees the headers through CollectionAdapter, and its setter replaces the set
 * with what From returns.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A discount of a price list.
    /// </summary>
    [DataContract]
    public class PricelistDiscount : IPricelistDiscount
    {
        public PricelistDiscount()
        {
            // Collections start empty so callers can add to them before saving.
            this.PricelistDiscountHeaders = new HashSet<PricelistDiscountHeader>();
        }

        [DataMember]
        [Key]
        public int PricelistDiscountId { get; set; }

        [DataMember]
        public int PricelistId { get; set; }

        [DataMember]
        public virtual ICollection<PricelistDiscountHeader> PricelistDiscountHeaders { get; set; }

        ICollection<IPricelistDiscountHeader> IPricelistDiscount.PricelistDiscountHeaders
        {
            get { return CollectionAdapter<IPricelistDiscountHeader, PricelistDiscountHeader>.Of(this.PricelistDiscountHeaders); }
            set { this.PricelistDiscountHeaders = CollectionAdapter<IPricelistDiscountHeader, PricelistDiscountHeader>.From(value); }
        }
    }
}
