/*
 * Per-row snapshot of one branch card number's text and deleted flag. BranchDataHelper passes this
 * type by default to an EditValuesListDataHelper, which creates it by reflection and matches it to
 * its row through ViewModel.
 */
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.ViewModels.Nomenclatures;

namespace Telbebex.Core.ViewModels.Companies
{
    public class BranchCardNumberDataHelper : INomenclatureDataHelper<IBranchCardNumber>
    {
        #region Fields

        private bool isDeleted;

        private string cardNumber;

        #endregion Fields

        public NomenclatureBaseViewModel<IBranchCardNumber> ViewModel { get; set; }

        public void Remember(NomenclatureBaseViewModel<IBranchCardNumber> viewModel)
        {
            // Only BranchCardNumberBaseViewModel rows work: for any other type the as cast yields
            // null and reading TextValue throws.
            var branchCardNumbersViewModel = viewModel as BranchCardNumberBaseViewModel;
            cardNumber = branchCardNumbersViewModel.TextValue;

            isDeleted = viewModel.IsDeleted;
            ViewModel = viewModel;
        }

        public void ReloadData(NomenclatureBaseViewModel<IBranchCardNumber> viewModel)
        {
            // No check skips rows deleted on both sides; the text and flag are always written
            // back.
            var branchCardNumbersViewModel = viewModel as BranchCardNumberBaseViewModel;
            branchCardNumbersViewModel.TextValue = cardNumber;

            viewModel.IsDeleted = isDeleted;
        }

        public void ClearData()
        {
            this.ViewModel = null;
        }
    }
}
