namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// The billing address of a reservation: an address with invoice and tax data.
    /// </summary>
    public interface IBillingAddressDTO : IAddressDTO
    {
        string BillType { get; set; }

        string TaxOffice { get; set; }

        string TaxId { get; set; }

        string Company { get; set; }

        string Firstname { get; set; }

        string Lastname { get; set; }
    }
}
