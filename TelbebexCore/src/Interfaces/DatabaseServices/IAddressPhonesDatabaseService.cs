namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using Telbebex.Core.Interfaces.Services;

  /// <summary>
  /// Nomenclature service of IAddressPhone.
  /// </summary>
  public interface IAddressPhonesDatabaseService : INomenclatureService<IAddressPhone>
    {
    }
}
