/*
 * Keeps a bank view model's code and name from Remember and writes them back on ReloadData,
 * without holding a reference to the view model; BankAccountDataHelper creates one per account
 * snapshot.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Core.ViewModels.Companies
{
    public class BankDataHelper
    {
        #region Fields

        private string bankCode;

        private string bankName;

        #endregion Fields

        #region Methods

        #region Methods

        public void Remember(BankBaseViewModel viewModel)
        {
            bankCode = viewModel.BankCode;
            bankName = viewModel.BankName;
        }

        /// <summary>
        /// Before any Remember, both values written back are null.
        /// </summary>
        public void ReloadData(BankBaseViewModel viewModel)
        {
            viewModel.BankCode = bankCode;
            viewModel.BankName = bankName;
        }

        protected virtual AddressDataHelper CreateAddressDataHelper() => new AddressDataHelper();

        #endregion Methods

        #endregion Methods
    }
}
