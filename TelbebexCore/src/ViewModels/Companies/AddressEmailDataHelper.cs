/*
 * Per-row snapshot of one address email, holding its text and deleted flag and writing both back
 * on ReloadData; EditValuesListDataHelper creates it by reflection and matches it to its row
 * through ViewModel.
 */
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;

namespace Telbebex.Core.ViewModels.Companies
{
    public class AddressEmailDataHelper : INomenclatureDataHelper<IAddressEmail>
    {
        #region Fields

        private bool isDeleted;

        private string email;

        #endregion Fields

        public NomenclatureBaseViewModel<IAddressEmail> ViewModel { get; set; }

        public void Remember(NomenclatureBaseViewModel<IAddressEmail> viewModel)
        {
            // Only AddressEmailBaseViewModel rows work: for any other subclass the as cast yields
            // null and the next line throws.
            var emailViewModel = viewModel as AddressEmailBaseViewModel;
            email = emailViewModel.TextValue;

            isDeleted = viewModel.IsDeleted;
            ViewModel = viewModel;
        }

        public void ReloadData(NomenclatureBaseViewModel<IAddressEmail> viewModel)
        {
            // Unlike AddressDataHelper, rows deleted on both sides are not skipped; text and flag
            // are always written.
            var emailViewModel = viewModel as AddressEmailBaseViewModel;
            emailViewModel.TextValue = email;

            viewModel.IsDeleted = isDeleted;
        }

        public void ClearData()
        {
            this.ViewModel = null;
        }
    }
}
