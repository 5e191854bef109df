namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// The company of a booking's client.
    /// </summary>
    public interface ICompany
    {
        string Name { get; set; }

        string Address { get; set; }

        string RegistrationNumber { get; set; }

        string VatNumber { get; set; }

        string Mol { get; set; }
    }
}
