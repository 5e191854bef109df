namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A condition of a price list discount; a price list may use an attribute only once within
    /// one discount.
    /// </summary>
    public interface IPricelistDiscountHeader
    {
        /// <summary>
        /// Gets or sets the attribute the condition is on, or null.
        /// </summary>
        IAttribute Attribute { get; set; }
    }
}
