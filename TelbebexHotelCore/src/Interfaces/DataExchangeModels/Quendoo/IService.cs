namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// An extra service of a booked room.
    /// </summary>
    public interface IService
    {
        int ExternalServiceId { get; set; }

        /// <summary>
        /// Gets or sets the id of the local service and item; null when unmapped.
        /// </summary>
        int? ServiceAndItemId { get; set; }

        int Quantity { get; set; }

        decimal Price { get; set; }

        bool IsInclusive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the price has been converted into the default
        /// currency.
        /// </summary>
        bool PriceCulculated { get; set; }
    }
}
