namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using Telbebex.Core.Interfaces.Services;
  using System.Collections.Generic;
  using System.Threading;
  using System.Threading.Tasks;

  /// <summary>
  /// Vat groups database service.
  /// </summary>
  public interface IVatGroupsDatabaseService : INomenclatureService<IVatGroup>
  {
    /// <summary>
    /// Gets the default vat group.
    /// </summary>
    /// <returns>Default vat group.</returns>
    IVatGroup GetDefaultVatGroup();

    /// <summary>
    /// Gets the vat group for tourism purpoces.
    /// </summary>
    /// <returns>VatGroup.</returns>
    IVatGroup GetVatGroupForTourismPurpoces();

    /// <summary>
    /// Determines whether this instance's rooms and services is used by rooms and services.
    /// </summary>
    /// <param name="nomenclature">The nomenclature.</param>
    /// <returns>
    ///   <c>true</c> if this instance is used by rooms and services; otherwise, <c>false</c>.
    /// </returns>
    bool IsUsedByRoomsAndServices(IVatGroup nomenclature);

    /// <summary>
    /// Gets all active VAT groups asynchronously.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>All active VAT groups.</returns>
    Task<IEnumerable<IVatGroup>> GetAllActiveVatGroupsAsync(CancellationToken? cancellationToken);

    /// <summary>
    /// Gets all active VAT groups.
    /// </summary>
    /// <returns>All active VAT groups.</returns>
    IEnumerable<IVatGroup> GetAllActiveVatGroups();
    }
}
