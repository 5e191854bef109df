/*
 * One period of a price list, from FromDate to ToDate, with its prices. Nothing here checks that
 * FromDate comes before ToDate or that periods of one list do not overlap.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A period of a price list with its prices.
    /// </summary>
    [DataContract]
    public class PricelistPeriod : IPricelistPeriod
    {
        public PricelistPeriod()
        {
            // Collections start empty so callers can add to them before saving.
            this.PricelistDetails = new HashSet<PricelistDetail>();
        }

        [DataMember]
        [Key]
        public int PricelistPeriodId { get; set; }

        [DataMember]
        public int PricelistId { get; set; }

        [DataMember]
        public DateTime FromDate { get; set; }

        [DataMember]
        public DateTime ToDate { get; set; }

        /// <summary>
        /// PricelistDetails starts as an empty HashSet and is a DataMember; each PricelistDetail
        /// points back with PricelistPeriodId.
        /// </summary>
        [DataMember]
        public virtual ICollection<PricelistDetail> PricelistDetails { get; set; }

        ICollection<IPricelistDetail> IPricelistPeriod.PricelistDetails
        {
            get { return CollectionAdapter<IPricelistDetail, PricelistDetail>.Of(this.PricelistDetails); }
            // The setter replaces the set with whatever From returns.
            set { this.PricelistDetails = CollectionAdapter<IPricelistDetail, PricelistDetail>.From(value); }
        }
    }
}
