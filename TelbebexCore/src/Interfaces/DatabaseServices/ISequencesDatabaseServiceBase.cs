namespace Telbebex.Core.Interfaces.DatabaseServices
{
  using Telbebex.Core.Interfaces.Model;
  using Telbebex.Core.Interfaces.Services;

  /// <summary>
  /// Sequences database service base.
  /// </summary>
  public interface ISequencesDatabaseServiceBase : INomenclatureService<ISequence>
  {
    /// <summary>
    /// Gets the context nomenclature by prefix and type.
    /// </summary>
    /// <param name="prefix">The prefix.</param>
    /// <param name="sequenceType">Tye type.</param>
    /// <returns>Context sequence.</returns>
    ISequence GetContextNomenclatureByPrefixAndType(string prefix, int sequenceType);

    /// <summary>
    /// Gets the context nomenclature by type if the sequence is active.
    /// </summary>
    /// <param name="sequenceType">Sequence type.</param>
    /// <returns>Context sequence if is active; otherwise, <c>null</c>.</returns>
    ISequence GetContextNomenclatureByTypeIfIsActive(int sequenceType);

    /// <summary>
    /// Soft deletes the sequence.
    /// </summary>
    /// <param name="sequence">The sequence.</param>
    void SoftDeleteSequence(ISequence sequence);
  }
}
