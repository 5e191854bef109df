namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using Telbebex.Core.Interfaces.Services;

  /// <summary>
  /// Nomenclature service of ICompanyCardNumber.
  /// </summary>
  public interface ICompanyCardNumbersDatabaseService : INomenclatureService<ICompanyCardNumber>
    {
    }
}
