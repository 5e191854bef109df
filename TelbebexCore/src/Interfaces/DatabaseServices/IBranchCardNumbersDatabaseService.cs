namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using Telbebex.Core.Interfaces.Services;

  /// <summary>
  /// Nomenclature service of IBranchCardNumber.
  /// </summary>
  public interface IBranchCardNumbersDatabaseService : INomenclatureService<IBranchCardNumber>
    {
    }
}
