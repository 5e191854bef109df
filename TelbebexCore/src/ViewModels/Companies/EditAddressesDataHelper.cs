/*
 * Snapshots a list of address view models by keeping one AddressDataHelper per row. ReloadData
 * rolls the list back: rows added since Remember are removed through the view model, and each
 * remaining row gets its values restored. Rows removed after Remember are not re-added.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.ViewModels.Companies
{
    public class EditAddressesDataHelper
    {
        #region Fields

        private List<AddressDataHelper> addresses = new List<AddressDataHelper>();

        #endregion Fields

        #region Methods

        #region Methods

        public void Remember(Shared.EditAddressesBaseViewModel viewModel)
        {
            // Old per-row helpers drop their view model references before they are discarded.
            foreach (var a in addresses)
            {
                a.ClearData();
            }

            addresses.Clear();

            foreach (var address in viewModel.InternalAddresses)
            {
                var addressHelper = CreateAddressDataHelper();

                addressHelper.Remember(address);

                addresses.Add(addressHelper);
            }
        }

        public void ReloadData(Shared.EditAddressesBaseViewModel viewModel)
        {
            // Rows are matched to helpers by reference. The query is lazy, so it is evaluated only
            // when DeleteAddressesFromList enumerates it.
            var addressesTodelete = viewModel.InternalAddresses.Where(a => !addresses.Any(ah => ah.ViewModel == a));

            viewModel.DeleteAddressesFromList(addressesTodelete);
            foreach (var addressViewModel in viewModel.InternalAddresses)
            {
                // Single throws if a remaining row has no helper or more than one; this relies on
                // the deletion step having removed every unmatched row.
                addresses.Single(a => a.ViewModel == addressViewModel).ReloadData(addressViewModel);
            }

        }

        protected virtual AddressDataHelper CreateAddressDataHelper() => new AddressDataHelper();

        #endregion Methods

        #endregion Methods
    }
}
