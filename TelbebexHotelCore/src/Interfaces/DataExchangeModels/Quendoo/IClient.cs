namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// The client who made a booking.
    /// </summary>
    public interface IClient
    {
        bool IsCompany { get; set; }

        string Name { get; set; }

        string Email { get; set; }

        string Phone { get; set; }

        /// <summary>
        /// Gets or sets the two-letter code of the client's country.
        /// </summary>
        string Nationality { get; set; }

        string LngLocale { get; set; }

        string Currency { get; set; }

        bool BookingForSomeoneElse { get; set; }

        /// <summary>
        /// Gets the client's company, or null.
        /// </summary>
        ICompany Company { get; }
    }
}
