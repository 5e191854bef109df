/*
 * Declares one extra on a HotelRunner booked room: name, code, prices and promotions total,
 * quantity, repeat type, and flags for inclusion in the room price.
 */
namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// An extra service booked with a room.
    /// </summary>
    public interface IExtra
    {
        string Name { get; set; }

        string Code { get; set; }

        decimal Price { get; set; }

        decimal BasePrice { get; set; }

        decimal Totoal { get; set; }

        decimal PromotionsTotal { get; set; }

        int Quantity { get; set; }

        string RepeatType { get; set; }

        bool IncludedInPrice { get; set; }

        bool IsExtra { get; set; }
    }
}
