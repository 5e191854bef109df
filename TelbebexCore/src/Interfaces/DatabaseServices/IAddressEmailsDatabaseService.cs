namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using Telbebex.Core.Interfaces.Services;

  /// <summary>
  /// Nomenclature service of IAddressEmail.
  /// </summary>
  public interface IAddressEmailsDatabaseService : INomenclatureService<IAddressEmail>
    {
    }
}
