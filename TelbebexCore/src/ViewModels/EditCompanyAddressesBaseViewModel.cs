/*
 * Company address list editor that inherits the shared add and remove behaviour and adds one step:
 * each add or remove through these overrides ends by asking the company helper to recompute the
 * primary address.
 */
using System.Collections.Generic;

using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.ViewModels.Shared;
using Unity;

namespace Telbebex.Core.ViewModels
{
    public class EditCompanyAddressesBaseViewModel : EditAddressesBaseViewModel
    {
        public EditCompanyAddressesBaseViewModel(IUnityContainer container, IEnumerable<IAddress> addressesSource, ICompaniesHelper companiesHelper)
            :base(container, addressesSource, companiesHelper)
        {
        }
        /// <summary>
        /// After an address is added or removed, the company helper recomputes the primary address.
        /// </summary>
        public override void AddAddress(AddressBaseViewModel address)
        {
            // The base call runs first, so the refresh follows the change to the list; the cast
            // throws if Helper is not an ICompaniesHelper.
            base.AddAddress(address);
            ((ICompaniesHelper)Helper).RefreshPrimaryAddress();
        }

        public override void RemoveAddress(AddressBaseViewModel address)
        {
            base.RemoveAddress(address);
            ((ICompaniesHelper)Helper).RefreshPrimaryAddress();
        }
    }
}
