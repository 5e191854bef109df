/*
 * Generic snapshot of an editable list of nomenclature rows, used here for address emails and
 * phones and for branch card numbers. Remember builds one per-row helper for each row from the
 * given type by reflection. ReloadData removes rows added since then, clears the selection,
 * restores each remaining row and recreates removed rows from their original models.
 */
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.ViewModels.Nomenclatures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.ViewModels.Companies
{
    public class EditValuesListDataHelper<TModel>
        where TModel : class
    {
        #region Fields

        /// <summary>
        /// Per-row helpers in the list's order at Remember time; each holds its row by reference in
        /// ViewModel.
        /// </summary>
        private List<INomenclatureDataHelper<TModel>> values = new List<INomenclatureDataHelper<TModel>>();

        #endregion Fields

        public void Remember(EditSimpleNomenclaturesViewModel<TModel> viewModel, Type dataHelperType)
        {
            foreach (var a in values)
            {
                a.ClearData();
            }

            values.Clear();

            // The foreach casts each row to NomenclatureBaseViewModel<TModel> and throws
            // InvalidCastException for any other type.
            foreach (NomenclatureBaseViewModel<TModel> phoneVieModel in viewModel.InternalItemNomenclatures)
            {
                // dataHelperType needs a public parameterless constructor; if it does not
                // implement INomenclatureDataHelper<TModel>, the as cast gives null and the next
                // line throws.
                var phoneHelper = Activator.CreateInstance(dataHelperType) as INomenclatureDataHelper<TModel>;

                phoneHelper.Remember(phoneVieModel);

                values.Add(phoneHelper);
            }
        }

        public void ReloadData(EditSimpleNomenclaturesViewModel<TModel> viewModel)
        {
            // ToList collects the rows first, because removing from the list while the query still
            // enumerates it would throw.
            foreach (NomenclatureBaseViewModel<TModel> nomenclature in viewModel.InternalItemNomenclatures.Where(n => !values.Any(m => m.ViewModel == n)).ToList())
            {
                viewModel.InternalItemNomenclatures.Remove(nomenclature);
            }

            // Cleared after the removals, so the selection cannot point at a row that was just
            // removed.
            viewModel.SelectedItemNomenclature = null;

            foreach (NomenclatureBaseViewModel<TModel> itemPrice in viewModel.InternalItemNomenclatures)
            {
                // Single throws if a row matches no helper or more than one.
                values.Single(a => a.ViewModel == itemPrice).ReloadData(itemPrice);
            }

            // A smaller count means snapshot rows were removed after Remember; a new view model is
            // built for each, restored and added back to the list.
            if (viewModel.InternalItemNomenclatures.Count != values.Count)
            {
                foreach (var nomenclatureDataHelper in values)
                {
                    if (!viewModel.InternalItemNomenclatures.Any(n => n == nomenclatureDataHelper.ViewModel))
                    {
                        // Rebuilt from the old view model's NomenclatureModel; the helper keeps
                        // its reference to the old view model, not the new one.
                        var phoneViewModel = viewModel.CreateNomenclature(nomenclatureDataHelper.ViewModel.NomenclatureModel);
                        nomenclatureDataHelper.ReloadData(phoneViewModel);
                        viewModel.InternalItemNomenclatures.Add(phoneViewModel);
                    }
                }
            }
        }
    }
}
