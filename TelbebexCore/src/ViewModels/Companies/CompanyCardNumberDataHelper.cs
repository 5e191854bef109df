/*
 * Per-row snapshot of a company card number's text and deleted flag, restored by ReloadData. It
 * follows the INomenclatureDataHelper contract used by EditValuesListDataHelper, which matches it
 * to its row through the ViewModel reference set by Remember.
 */
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;

namespace Telbebex.Core.ViewModels.Companies
{
    public class CompanyCardNumberDataHelper : INomenclatureDataHelper<ICompanyCardNumber>
    {
        #region Fields

        private bool isDeleted;

        private string cardNumber;

        #endregion Fields
        
        public NomenclatureBaseViewModel<ICompanyCardNumber> ViewModel { get; set; }

        public void Remember(NomenclatureBaseViewModel<ICompanyCardNumber> viewModel)
        {
            // Only CompanyCardNumberBaseViewModel works: any other subclass casts to null and the
            // TextValue read throws.
            var bankAccountsViewModel = viewModel as CompanyCardNumberBaseViewModel;
            cardNumber = bankAccountsViewModel.TextValue;

            isDeleted = viewModel.IsDeleted;
            ViewModel = viewModel;
        }

        public void ReloadData(NomenclatureBaseViewModel<ICompanyCardNumber> viewModel)
        {
            var bankAccountsViewModel = viewModel as CompanyCardNumberBaseViewModel;
            // The TextValue setter raises a change only if the restored text differs from the
            // current one.
            bankAccountsViewModel.TextValue = cardNumber;

            viewModel.IsDeleted = isDeleted;
        }

        public void ClearData()
        {
            this.ViewModel = null;
        }
    }
}
