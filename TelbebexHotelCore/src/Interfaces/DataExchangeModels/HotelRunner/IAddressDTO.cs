namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// The postal and contact details of a reservation's guest.
    /// </summary>
    public interface IAddressDTO
    {
        string City { get; set; }

        string State { get; set; }

        string Country { get; set; }

        string CountryCode { get; set; }

        string Phone { get; set; }

        string Email { get; set; }

        string Street { get; set; }

        string Street2 { get; set; }
    }
}
