using System;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// The price of one night of a booked room.
    /// </summary>
    public interface IDailyPrice
    {
        DateTime Date { get; set; }

        decimal Price { get; set; }

        decimal OriginalPrice { get; set; }

        decimal Discount { get; set; }

        string RateCode { get; set; }

        string Version { get; set; }
    }
}
