namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A meal plan of a HotelRunner property, mapped to a local package.
    /// </summary>
    public interface IMealPlanMapping
    {
        /// <summary>
        /// Gets or sets the main object id of the local package.
        /// </summary>
        int LocalId { get; set; }
    }
}
