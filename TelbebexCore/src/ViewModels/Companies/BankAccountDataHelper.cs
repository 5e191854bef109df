/*
 * Snapshots one bank account view model, covering its account, type and deleted flag, and
 * snapshots the nested bank through a BankDataHelper. ReloadData writes them back unless the row
 * is deleted both then and now. EditBankAccountsDataHelper keeps one of these per row and matches
 * rows to it through ViewModel.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels.Companies
{
    public class BankAccountDataHelper
    {
        #region Fields

        private string account;

        private BankDataHelper bank;

        private bool isDeleted;

        private BankAccountType type;

        #endregion Fields

        #region Properties

        public BankAccountBaseViewModel ViewModel { get; set; }

        #endregion Properties

        #region Methods

        #region Methods

        public void Remember(BankAccountBaseViewModel viewModel)
        {
            this.account = viewModel.Account;

            // A new bank helper is made on every Remember, so a repeat call replaces the earlier
            // bank snapshot; subclasses may supply their own through CreateBankDataHelper.
            this.bank = CreateBankDataHelper();
            this.bank.Remember(viewModel.Bank);

            this.isDeleted = viewModel.IsDeleted;
            this.type = viewModel.Type;
            this.ViewModel = viewModel;
        }

        public void ReloadData(BankAccountBaseViewModel viewModel)
        {
            // A row deleted both at snapshot time and now is skipped entirely.
            if (viewModel.IsDeleted && isDeleted)
            {
                return;
            }

            viewModel.Account = account;
            viewModel.Type = type;

            // bank is null only if ReloadData runs before any Remember; then only the account,
            // type and flag are written.
            if (bank != null)
            {
                bank.ReloadData(viewModel.Bank);
            }

            viewModel.IsDeleted = isDeleted;
        }

        public void ClearData()
        {
            this.ViewModel = null;
        }

        protected virtual BankDataHelper CreateBankDataHelper() => new BankDataHelper();

        #endregion Methods

        #endregion Methods
    }
}
