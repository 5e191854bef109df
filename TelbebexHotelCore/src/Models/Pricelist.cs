/*
 * A price list for an optional location, package and tour operator, holding periods (each with its
 * prices) and discounts (each with attribute headers). Periods and discounts are DataMember
 * collections, so serializing a price list sends that whole tree, while location, package and tour
 * operator travel only as ids. Interface members forward to these, casting single links with as
 * and adapting collections through CollectionAdapter.
 */
namespace Telbebex.Hotel.Core.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Models;
    using Telbebex.Hotel.Core.Interfaces.Model;

    /// <summary>
    /// A price list of a location, with its periods and discounts.
    /// </summary>
    [DataContract]
    public class Pricelist : IPricelist
    {
        public Pricelist()
        {
            // Collections start empty so callers can add to them before saving.
            this.PricelistDiscounts = new HashSet<PricelistDiscount>();
            this.PricelistPeriods = new HashSet<PricelistPeriod>();
        }

        [DataMember]
        [Key]
        public int PricelistId { get; set; }

        [DataMember]
        public int? MainObjectId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int? PackageId { get; set; }

        public virtual Package Package { get; set; }

        IPackage IPricelist.Package
        {
            get { return this.Package; }
            set { this.Package = value as Package; }
        }

        [DataMember]
        public int? LocationId { get; set; }

        public virtual Location Location { get; set; }

        ILocation IPricelist.Location
        {
            get { return this.Location; }
            set { this.Location = value as Location; }
        }

        /// <summary>
        /// IsDeleted only flags the list; this class filters nothing on it.
        /// </summary>
        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public int? TouroperatorId { get; set; }

        /// <summary>
        /// Touroperator is a Company, like OperationAccount.TourOperatorCompany, but is spelled
        /// with a lower-case o in both the id and the property.
        /// </summary>
        public virtual Company Touroperator { get; set; }

        ICompany IPricelist.Touroperator
        {
            get { return this.Touroperator; }
            set { this.Touroperator = value as Company; }
        }

        /// <summary>
        /// IsOnline and OnlineIdentifier are kept side by side. Nothing here requires an identifier
        /// when IsOnline is true.
        /// </summary>
        [DataMember]
        public bool IsOnline { get; set; }

        [DataMember]
        public string OnlineIdentifier { get; set; }

        [DataMember]
        public virtual ICollection<PricelistDiscount> PricelistDiscounts { get; set; }

        ICollection<IPricelistDiscount> IPricelist.PricelistDiscounts
        {
            get { return CollectionAdapter<IPricelistDiscount, PricelistDiscount>.Of(this.PricelistDiscounts); }
            set { this.PricelistDiscounts = CollectionAdapter<IPricelistDiscount, PricelistDiscount>.From(value); }
        }

        [DataMember]
        public virtual ICollection<PricelistPeriod> PricelistPeriods { get; set; }

        ICollection<IPricelistPeriod> IPricelist.PricelistPeriods
        {
            get { return CollectionAdapter<IPricelistPeriod, PricelistPeriod>.Of(this.PricelistPeriods); }
            set { this.PricelistPeriods = CollectionAdapter<IPricelistPeriod, PricelistPeriod>.From(value); }
        }
    }
}
