/*
 * Per-row snapshot of one address phone, holding its text and deleted flag;
 * EditValuesListDataHelper creates it by reflection for AddressDataHelper and matches it to its
 * row through ViewModel.
 */
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;

namespace Telbebex.Core.ViewModels.Companies
{
    public class AddressPhoneDataHelper : INomenclatureDataHelper<IAddressPhone>
    {
        #region Fields

        private bool isDeleted;

        private string phone;

        #endregion Fields

        public NomenclatureBaseViewModel<IAddressPhone> ViewModel { get; set; }

        public void Remember(NomenclatureBaseViewModel<IAddressPhone> viewModel)
        {
            // Only AddressPhoneBaseViewModel rows work: any other subclass casts to null and
            // reading TextValue throws.
            var phoneViewModel = viewModel as AddressPhoneBaseViewModel;
            phone = phoneViewModel.TextValue;

            isDeleted = viewModel.IsDeleted;
            ViewModel = viewModel;
        }

        public void ReloadData(NomenclatureBaseViewModel<IAddressPhone> viewModel)
        {
            // The same cast rule applies here; text and deleted flag are written even for rows
            // deleted on both sides.
            var phoneViewModel = viewModel as AddressPhoneBaseViewModel;
            phoneViewModel.TextValue = phone;

            viewModel.IsDeleted = isDeleted;
        }

        public void ClearData()
        {
            this.ViewModel = null;
        }
    }
}
