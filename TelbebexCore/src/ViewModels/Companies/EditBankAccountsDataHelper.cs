/*
 * Snapshots a list of bank account view models by keeping one BankAccountDataHelper per row.
 * ReloadData removes rows added since Remember through the view model and restores each remaining
 * row; rows removed after Remember are not brought back. Remember must run first, or every row
 * counts as new and is deleted.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.ViewModels.Companies
{
    public class EditBankAccountsDataHelper
    {
        #region Fields

        private List<BankAccountDataHelper> bankAccounts = new List<BankAccountDataHelper>();

        #endregion Fields

        #region Methods

        #region Methods

        public void Remember(EditBankAccountsBaseViewModel viewModel)
        {
            // Old helpers drop their view model references before the list is rebuilt.
            foreach (var a in bankAccounts)
            {
                a.ClearData();
            }

            bankAccounts.Clear();

            foreach (var bankAccount in viewModel.InternalBankAccounts)
            {
                var bankAccountHelper = CreateBankAccountDataHelper();
                bankAccountHelper.Remember(bankAccount);
                bankAccounts.Add(bankAccountHelper);
            }
        }

        protected virtual BankAccountDataHelper CreateBankAccountDataHelper() => new BankAccountDataHelper();

        public void ReloadData(EditBankAccountsBaseViewModel viewModel)
        {
            // Matches rows by reference; the lazy query runs only when DeleteBankAccountsFromList
            // enumerates it.
            var bankAccountsTodelete = viewModel.InternalBankAccounts.Where(bavm => !bankAccounts.Any(ba => ba.ViewModel == bavm));

            viewModel.DeleteBankAccountsFromList(bankAccountsTodelete);

            foreach (var bankAccountViewModel in viewModel.InternalBankAccounts)
            {
                // Single throws unless exactly one helper holds this row, which holds after the
                // deletion step.
                bankAccounts.Single(a => a.ViewModel == bankAccountViewModel).ReloadData(bankAccountViewModel);
            }
        }

        #endregion Methods

        #endregion Methods
    }
}
