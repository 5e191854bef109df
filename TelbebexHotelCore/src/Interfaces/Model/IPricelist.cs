using Telbebex.Core.Interfaces.Model;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A price list.
    /// </summary>
    public interface IPricelist
    {
        int? MainObjectId { get; set; }

        string Name { get; set; }

        IPackage Package { get; set; }

        ILocation Location { get; set; }

        bool IsDeleted { get; set; }

        /// <summary>
        /// Gets or sets the tour operator the price list is for, or null.
        /// </summary>
        ICompany Touroperator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the price list is sold online.
        /// </summary>
        bool IsOnline { get; set; }

        /// <summary>
        /// Gets or sets the identifier that ties the online price lists of several locations together.
        /// </summary>
        string OnlineIdentifier { get; set; }

        ICollection<IPricelistDiscount> PricelistDiscounts { get; set; }

        ICollection<IPricelistPeriod> PricelistPeriods { get; set; }
    }
}
