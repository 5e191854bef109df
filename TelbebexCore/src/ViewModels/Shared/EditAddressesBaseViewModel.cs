namespace Telbebex.Core.ViewModels.Shared
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Telbebex.Core.Infrastructure;
    using Telbebex.Core.Interfaces.DatabaseServices;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.Interfaces.UI;
    using Telbebex.Core.Validation;
    using Telbebex.Prism.Commands;
    using Unity;

    /// <summary>
    /// Represents base view model for the edit addresses.
    /// </summary>
    public class EditAddressesBaseViewModel : BaseViewModel
    {
        private ObservableCollection<AddressBaseViewModel> addresses;
        private IEnumerable<IAddress> addressesSource;
        private AddressBaseViewModel selectedAddress;
        private DelegateCommand<object> deleteAddressCommand;
        private DelegateCommand<object> createNewAddressCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditAddressesBaseViewModel"/> class.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="addressesSource">The addresses source.</param>
        /// <param name="helper">The helper.</param>
        public EditAddressesBaseViewModel(
            IUnityContainer container, IEnumerable<IAddress> addressesSource, IViewModelHelper helper)
        {
            // The source is kept only until InternalAddresses is first read; address view models
            // are built from it lazily.
            this.Container = container;
            this.addressesSource = addressesSource;
            this.Helper = helper;
        }

        /// <summary>
        /// Gets the internal addresses.
        /// </summary>
        public ObservableCollection<AddressBaseViewModel> InternalAddresses
        {
            get
            {
                // A null source gives an empty list, so binding and adding work even before any
                // address exists.
                if (this.addresses == null)
                {
                    if (this.addressesSource != null)
                    {
                        this.addresses = new ObservableCollection<AddressBaseViewModel>(
                            this.addressesSource.Select(a => this.CreateAddress(a)));
                    }
                    else
                    {
                        this.addresses = new ObservableCollection<AddressBaseViewModel>();
                    }
                }

                return this.addresses;
            }
        }

        /// <summary>
        /// Gets the addresses.
        /// </summary>
        public IEnumerable<AddressBaseViewModel> Addresses =>
            this.InternalAddresses.Where(a => !a.IsDeleted);

        /// <summary>
        /// Gets or sets the selected address.
        /// </summary>
        public AddressBaseViewModel SelectedAddress
        {
            get => this.selectedAddress;

            set
            {
                if (this.selectedAddress == value)
                {
                    return;
                }

                this.selectedAddress = value;
                this.OnPropertyChanged(nameof(this.SelectedAddress), true);
                // Refreshing through this virtual method lets subclasses react to the new
                // selection while the delete command state stays current.
                this.SelectedAddressChanged(this.selectedAddress);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this item is a new or a persistent item.
        /// </summary>
        public bool IsNew => this.Helper.IsNew;

        /// <summary>
        /// Gets the view model helper.
        /// </summary>
        protected IViewModelHelper Helper { get; private set; }

        /// <summary>
        /// Gets the delete address command.
        /// </summary>
        public DelegateCommand<object> DeleteAddressCommand
        {
            get
            {
                if (this.deleteAddressCommand == null)
                {
                    this.deleteAddressCommand = new DelegateCommand<object>(
                        this.DeleteAddress, this.CanDeleteAddress);
                }

                return this.deleteAddressCommand;
            }
        }

        /// <summary>
        /// Gets the create new address command.
        /// </summary>
        public DelegateCommand<object> CreateNewAddressCommand
        {
            get
            {
                if (this.createNewAddressCommand == null)
                {
                    this.createNewAddressCommand = new DelegateCommand<object>(this.CreateNewAddress);
                }

                return this.createNewAddressCommand;
            }
        }

        /// <summary>
        /// Callend when selected address was changed.
        /// </summary>
        /// <param name="newSelectedAddress">New selected address.</param>
        protected virtual void SelectedAddressChanged(AddressBaseViewModel newSelectedAddress)
        {
            this.RefreshCommands();
        }

        /// <summary>
        /// Creates new address.
        /// </summary>
        /// <param name="o">The parameter.</param>
        private void CreateNewAddress(object o)
        {
            var address = this.CreateAddress(null);
            this.AddAddress(address);
            // The new address is added before it is selected, so it is already in the list when
            // the selection changes.
            this.SelectedAddress = address;
        }

        /// <summary>
        /// Dispose resources.
        /// </summary>
        /// <param name="disposing">Indicates whether this method is being called
        /// from Dispose function.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the address view models that were actually created are disposed; the list is
            // not built just to dispose it.
            base.Dispose(disposing);

            if (disposing)
            {
                if (this.addresses != null)
                {
                    foreach (var address in this.addresses)
                    {
                        address.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected address.
        /// </summary>
        /// <param name="o">The parameter.</param>
        private void DeleteAddress(object o)
        {
            // The command can run only when an address is selected, so SelectedAddress is not null
            // here.
            this.RemoveAddress(this.SelectedAddress);
        }

        /// <summary>
        /// Determines if the address can be deleted.
        /// </summary>
        /// <param name="o">The parameter.</param>
        /// <returns><b>True</b> if the address can be deleted, otherwise - <b>false</b>.</returns>
        private bool CanDeleteAddress(object o)
        {
            return this.SelectedAddress != null;
        }

        /// <summary>
        /// Refreshes all commands.
        /// </summary>
        private void RefreshCommands()
        {
            this.DeleteAddressCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adds the specified address.
        /// </summary>
        /// <param name="address">The view model of the address.</param>
        public virtual void AddAddress(AddressBaseViewModel address)
        {
            this.InternalAddresses.Add(address);

            this.OnPropertyChanged(nameof(this.Addresses), true);
            this.Helper.SetIsChanged();
        }

        /// <summary>
        /// Clears the addresses.
        /// </summary>
        public void ClearAddresses()
        {
            this.InternalAddresses.Clear();
            // Unlike AddAddress, this does not mark the helper changed, and removed items are not
            // disposed.
            this.OnPropertyChanged(nameof(this.Addresses), true);
        }

        /// <summary>
        /// Removes the specified address.
        /// </summary>
        /// <param name="address">The view model of the address.</param>
        public virtual void RemoveAddress(AddressBaseViewModel address)
        {
            // This is a soft delete: the item stays in the list so that Save can remove it from
            // the source.
            address.IsDeleted = true;
            this.OnPropertyChanged(nameof(this.Addresses), true);
        }

        /// <summary>
        /// Deletes addresses from list.
        /// </summary>
        /// <param name="viewModels">The view models.</param>
        public void DeleteAddressesFromList(IEnumerable<AddressBaseViewModel> viewModels)
        {
            // The list is copied first, so the argument can be InternalAddresses or a query over
            // it without breaking during removal.
            foreach (var contactViewModel in viewModels.ToList())
            {
                contactViewModel.Dispose();
                this.InternalAddresses.Remove(contactViewModel);
            }

            this.SelectedAddress = null;
        }

        /// <summary>
        /// Saves the specified source collection.
        /// </summary>
        /// <param name="sourceCollection">The source collection.</param>
        /// <param name="service">The service.</param>
        public void Save(ICollection<IAddress> sourceCollection, IDataModelService service)
        {
            // An existing, unchanged record is skipped; a new record always saves its addresses.
            if (!this.IsNew && !IsChanged)
            {
                return;
            }

            foreach (var addressViewModel in this.Addresses)
            {
                // IsNew is read before Save, because saving may change it; only new addresses are
                // added to the source.
                var isNew = addressViewModel.IsNew;
                addressViewModel.Save(service);
                if (isNew)
                {
                    sourceCollection.Add(addressViewModel.Address);
                }
            }

            var dbService = service.CreateService<IAddressesDatabaseService>();
            // Addresses that were new and then deleted never reached the source, so only persisted
            // deletions are removed.
            var deletedAddresses = this.InternalAddresses.Where(a => a.IsDeleted && !a.IsNew);
            foreach (var addressViewModel in deletedAddresses)
            {
                // The context copy of the address is looked up so that Remove matches the instance
                // held in the source collection.
                sourceCollection.Remove(dbService.GetContextAddress(addressViewModel.Address));
            }
        }

        /// <summary>
        /// Creates address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>New instance of <see cref="AddressBaseViewModel"/>.</returns>
        protected virtual AddressBaseViewModel CreateAddress(IAddress address)
        {
            return new AddressBaseViewModel(this.Container, address);
        }

        /// <summary>
        /// Performs client validation on contacts.
        /// </summary>
        /// <returns>List of validation results.</returns>
        public virtual List<ValidationResult> Validate()
        {
            var results = new List<ValidationResult>();
            foreach (var addressViewModel in this.Addresses)
            {
                // Addresses already excludes deleted items, so this check is always true here.
                if (!addressViewModel.IsDeleted)
                {
                    results.AddRange(addressViewModel.Validate());
                }
            }

            return results;
        }
    }
}
