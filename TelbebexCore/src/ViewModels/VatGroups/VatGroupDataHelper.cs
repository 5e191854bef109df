/*
 * Remember stores the deleted flag, code, name and value of a VAT group view model, and ReloadData
 * writes them back onto a view model.
 */
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;

namespace Telbebex.Core.ViewModels.VatGroups
{
    public class VatGroupDataHelper : INomenclatureDataHelper<IVatGroup>, IObfuscatable
    {
        private string code;
        private string name;
        private decimal vatGroupValue;
        private bool isDeleted;

        #region Properties
        public NomenclatureBaseViewModel<IVatGroup> ViewModel { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Drops the view model reference; the remembered values stay for a later ReloadData.
        /// </summary>
        public void ClearData()
        {
            ViewModel = null;
        }

        public void Remember(NomenclatureBaseViewModel<IVatGroup> viewModel)
        {
            // The view model must be a VatGroupBaseViewModel, since the code, name and value are
            // read through this cast.
            VatGroupBaseViewModel vatViewModel = viewModel as VatGroupBaseViewModel;

            ViewModel = viewModel;

            isDeleted = viewModel.IsDeleted;
            code = vatViewModel.Code;
            name = vatViewModel.Name;
            vatGroupValue = vatViewModel.Value;
        }

        public void ReloadData(NomenclatureBaseViewModel<IVatGroup> viewModel)
        {
            // Nothing is restored when both the stored and the current state are deleted.
            // Otherwise the deleted flag is restored before the code, name and value.
            if (viewModel.IsDeleted && isDeleted)
            {
                return;
            }

            (viewModel as VatGroupBaseViewModel).IsDeleted = isDeleted;

            (viewModel as VatGroupBaseViewModel).Code = code;
            (viewModel as VatGroupBaseViewModel).Name = name;
            (viewModel as VatGroupBaseViewModel).Value = vatGroupValue;
        }

        #endregion
    }
}
