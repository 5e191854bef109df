namespace Telbebex.Core.Interfaces.Services
{
  /// <summary>
  /// Customer service.
  /// </summary>
  public interface ICustomerService
    {
        /// <summary>
        /// Gets the two letter ISO country code used as customer identifier.
        /// </summary>
        /// <returns>The two letter ISO country code used as customer identifier</returns>
        string GetTwoLetterIsoCountryCode();
    }
}
