namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using Telbebex.Core.Interfaces.Services;
  using System.Threading.Tasks;

  /// <summary>
  /// Currency database service.
  /// </summary>
  public interface ICurrencyDatabaseService : INomenclatureService<ICurrency>, IDataModelService
  {
    /// <summary>
    /// Gets the default currency.
    /// </summary>
    /// <returns>Default currency.</returns>
    ICurrency GetDefaultCurrency();

    /// <summary>
    /// Gets the default currency asynchronously.
    /// </summary>
    /// <returns>
    /// Default currency.
    /// </returns>
    Task<ICurrency> GetDefaultCurrencyAsync();

    /// <summary>
    /// Gets the currency with the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>The currency.</returns>
    ICurrency GetCurrencyByName(string name);
  }
}
