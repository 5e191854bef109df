namespace Telbebex.Core.Interfaces.Services
{
  /// <summary>
  /// Relational nomenclature service.
  /// </summary>
  /// <typeparam name="TModel">The type of the model.</typeparam>
  /// <typeparam name="TRelationalModel">The type of the relational model.</typeparam>
  public interface IRelationalNomenclatureService<TModel, TRelationalModel> : INomenclatureService<TModel>
    where TModel : class
    where TRelationalModel : class
    {
    /// <summary>
    /// Deletes the relational nomenclature.
    /// </summary>
    /// <param name="relationalNomenclature">The relational nomenclature.</param>
    void DeleteRelationalNomenclature(TRelationalModel relationalNomenclature);

    /// <summary>
    /// Adds the relational nomenclature.
    /// </summary>
    /// <param name="relationalNomenclature">The relational nomenclature.</param>
    void AddRelationalNomenclature(TRelationalModel relationalNomenclature);

    /// <summary>
    /// Gets the context relational nomenclature.
    /// </summary>
    /// <param name="relationalNomenclature">The relational nomenclature.</param>
    /// <returns>
    ///   <typeparamref name="TRelationalModel"/>
    /// </returns>
    TRelationalModel GetContextRelationalNomenclature(TRelationalModel relationalNomenclature);

    /// <summary>
    /// Determines whether the specified first relational nomenclature is equal.
    /// </summary>
    /// <param name="firstRelationalNomenclature">The first relational nomenclature.</param>
    /// <param name="secondRelationalNomenclature">The second relational nomenclature.</param>
    /// <returns>
    ///   <c>True</c> if the specified relational nomenclatures are equal; otherwise, <c>False</c>.
    /// </returns>
    bool AreRelationalNomenclaturesEqual(TRelationalModel firstRelationalNomenclature, TRelationalModel secondRelationalNomenclature);
    }
}
