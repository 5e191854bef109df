namespace Telbebex.Core.Interfaces.Services
{
  using Telbebex.Core.Interfaces.DatabaseServices;
  using System.Collections.Generic;
  using System.Threading;
  using System.Threading.Tasks;

  /// <summary>
  /// Nomenclature service.
  /// </summary>
  /// <typeparam name="T">Type of nomenclature entity</typeparam>
  public interface INomenclatureService<T> : IDataModelService
    where T : class
    {
    /// <summary>
    /// Adds the specified nomenclature.
    /// </summary>
    /// <param name="nomenclature">The nomenclature.</param>
    void Add(T nomenclature);

    /// <summary>
    /// Deletes the specified nomenclature.
    /// </summary>
    /// <param name="nomenclature">The nomenclature.</param>
    void Delete(T nomenclature);

    /// <summary>
    /// Gets all nomenclatures.
    /// </summary>
    /// <returns>List with all nomenclatures.</returns>
    IEnumerable<T> GetAll();

    /// <summary>
    /// Gets all nomenclatures asynchronously.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The nomenclatures.</returns>
    Task<IEnumerable<T>> GetAllAsync(CancellationToken? cancellationToken);

    /// <summary>
    /// Determines whether the specified nomenclature is used.
    /// </summary>
    /// <param name="nomenclature">The nomenclature.</param>
    /// <returns>
    ///   <c>true</c> if the specified nomenclature is used; otherwise, <c>false</c>.
    /// </returns>
    bool IsUsed(T nomenclature);

    /// <summary>
    /// Determines whether the specified first nomenclature is equal.
    /// </summary>
    /// <param name="firstNomenclature">The first nomenclature.</param>
    /// <param name="secondNomenclature">The second nomenclature.</param>
    /// <returns>
    /// <c>True</c> if the specified nomenclatures are equal; otherwise, <c>False</c>.
    /// </returns>
    bool AreEqual(T firstNomenclature, T secondNomenclature);

    /// <summary>
    /// Gets the context nomenclature of the selected.
    /// </summary>
    /// <param name="nomenclature">The single context nomenclature.</param>
    /// <returns>Context nomenclature.</returns>
    T GetContextNomenclature(T nomenclature);

    /// <summary>
    /// Gets the context nomenclature of the selected asynchronously.
    /// </summary>
    /// <param name="nomenclature">The single context nomenclature.</param>
    /// <returns>Context nomenclature.</returns>
    Task<T> GetContextNomenclatureAsync(T nomenclature);
    }
}
