namespace Telbebex.Core.Interfaces.Helpers
{
  using Telbebex.Core.ViewModels.Nomenclatures;

  /// <summary>
  /// Nomenclature data helper.
  /// </summary>
  /// <typeparam name="TModel">The type of the model.</typeparam>
  public interface INomenclatureDataHelper<TModel>
    where TModel : class
    {
        /// <summary>
        /// Gets the nomenclature view model.
        /// </summary>
        /// <value>
        /// Nomenclature view model.
        /// </value>
        NomenclatureBaseViewModel<TModel> ViewModel
        {
            // This is the view model last passed to Remember. Nothing sets it through this
            // interface, so it may hold an older instance than the one currently shown.
            get;
        }

        /// <summary>
        /// Remembers the specified entity nomenclature view model.
        /// </summary>
        /// <param name="viewModel">The entity nomenclature view model.</param>
        void Remember(NomenclatureBaseViewModel<TModel> viewModel);

        /// <summary>
        /// Reloads the data of the nomenclature.
        /// </summary>
        /// <param name="viewModel">The entity nomenclature view model.</param>
        void ReloadData(NomenclatureBaseViewModel<TModel> viewModel);

        /// <summary>
        /// Clears the data of the data modelnomenclature.
        /// </summary>
        void ClearData();
    }
}
