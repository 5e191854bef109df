using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A discount of a price list.
    /// </summary>
    public interface IPricelistDiscount
    {
        ICollection<IPricelistDiscountHeader> PricelistDiscountHeaders { get; set; }
    }
}
