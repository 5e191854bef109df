namespace Telbebex.Hotel.Desktop.Modules.WebApi.Models
{
    /// <summary>
    /// Represents the payments data composed of category type, amount and currency used.
    /// </summary>
    public class PaymentsData
    {
        /// <summary>
        /// Gets or sets the amount of the payments.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets the category type identifier.
        /// </summary>
        public int CategoryTypeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the currency id.
        /// </summary>
        public int CurrencyId { get; set; }
    }
}
