namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A country.
    /// </summary>
    public interface ICountry
    {
        /// <summary>
        /// The two-letter country code.
        /// </summary>
        string Code { get; set; }

        string Name { get; set; }

        /// <summary>
        /// The three-letter country code.
        /// </summary>
        string FullCode { get; set; }
    }
}
