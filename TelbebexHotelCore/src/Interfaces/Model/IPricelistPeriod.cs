using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A period of a price list with its prices.
    /// </summary>
    public interface IPricelistPeriod
    {
        DateTime FromDate { get; set; }

        DateTime ToDate { get; set; }

        ICollection<IPricelistDetail> PricelistDetails { get; set; }
    }
}
