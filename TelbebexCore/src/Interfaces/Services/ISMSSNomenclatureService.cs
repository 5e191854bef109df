namespace Telbebex.Core.Interfaces.Services
{
  using System.Collections.Generic;
  using System.Threading;
  using System.Threading.Tasks;

  /// <summary>
  /// SMS service interface.
  /// </summary>
  public interface ISMSSNomenclatureService<T>
    where T : class
  {
    /// <summary>
    /// Gets all active nomenclatures asynchronously.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns> Task of the active nomenclatures.</returns>
    Task<IEnumerable<T>> GetAllActiveAsync(CancellationToken? cancellationToken);

    /// <summary>
    /// Gets all active nomenclatures.
    /// </summary>
    /// <returns>All active nomenclatures</returns>
    IEnumerable<T> GetAllActive();
  }
}
