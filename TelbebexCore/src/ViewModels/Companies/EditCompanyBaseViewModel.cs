using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.UI;
using Telbebex.Core.Models;
using Telbebex.Core.Validation;
using Telbebex.Core.ViewModels.Nomenclatures;
using Telbebex.Core.ViewModels.Shared.DataHelpers;
using Unity;
using System.Collections.Generic;
using System.Linq;

namespace Telbebex.Core.ViewModels.Companies
{
    /// <summary>
    /// Basic viewmodel for a company. 
    /// This viewmodel is used by editing windows and by the codebase 
    /// where only an editable company is required.
    /// </summary>
    public class EditCompanyBaseViewModel : BaseViewModel, ICompaniesHelper, IGroupsHelper<ICompanyGroup>, IViewModelHelper
    {
        /// <summary>
        /// Returns true if the current company is my company. Always false in base viewmodel.
        /// Overriden in derived classes
        /// </summary>
        public virtual bool IsPelneLia
        {
            // The base type is never "my company"; this value is passed to
            // CompanyDetails.Validate, so derived types that return true switch the details
            // validation to my-company rules.
            get { return false; }
        }

        private CompanyDetailsBaseViewModel companyDetails;
        private EditCompanyAddressesBaseViewModel companyAddresses;
        private EditBankAccountsBaseViewModel companyBankAccounts;
        private EditCompanyGroupsBaseViewModel companyGroups;
        private EditBranchesBaseViewModel companyBranches;
        private EditCompanyCardNumbersBaseViewModel companyCardNumbers;

        /// <summary>
        /// Snapshot holders used to roll back edits; they stay null until the first BeginEdit on a
        /// company that is not newly added, and every rollback path checks for null first.
        /// </summary>
        private CompanyDetailsDataHelper currentCompanyDetails;
        private EditAddressesDataHelper currentCompanyAddresses;
        private EditBankAccountsDataHelper currentCompanyBankAccounts;
        private EditCheckableGroupsDataHelper<ICompanyGroup> currentCompanyGroups;
        private EditBranchesDataHelper currentCompanyBranches;
        private EditValuesListDataHelper<ICompanyCardNumber> cardNumbersDataHelper;

        private AddressDataHelper addressDataHelper;
        private BranchDataHelper branchDataHelper;

        private ICompany company; // Main company
        private GroupsTreeViewModel<ICompanyGroup> groupsTreeManager;
        protected ICompaniesListHelper CompaniesListHelper { get; set; }
        private bool isEditing;

        /// <summary>
        /// This information is used when the company is created and added
        /// automatically (when a new company from search windows is created)
        /// </summary>
        public bool IsNewlyAdded { get; set; }

        /// <summary>
        /// Returns true if the current item is a new (empty) company item
        /// </summary>
        public bool IsNew
        {
            // A null company means a new, unsaved item; Save replaces it with the company returned
            // by CompanyDetails.Save, so IsNew turns false after the first save.
            get { return company == null; }
        }

        /// <summary>
        /// Returns the company details view model instance
        /// </summary>
        public CompanyDetailsBaseViewModel CompanyDetails
        {
            get
            {
                // Created lazily from the current company; ClearCurrentChanges does not reset this
                // field, so the same details view model lives for the whole lifetime of this
                // object.
                if (companyDetails == null)
                {
                    companyDetails = CreateCompanyDetails(company);
                }
                return companyDetails;
            }
        }

        public string AddressFormatingString
        {
            get
            {
                // Uses only the first address; with both parts present the result is "City,
                // AddressText", for example "Sofia, 1 Main St". With no company or no address the
                // result is null.
                if (!string.IsNullOrEmpty(company?.Addresses.FirstOrDefault()?.City) && !string.IsNullOrEmpty(company?.Addresses.FirstOrDefault()?.AddressText))
                {
                    return company?.Addresses.FirstOrDefault()?.City + ", " + company?.Addresses.FirstOrDefault()?.AddressText;
                }
                // A missing city falls back to the address text alone, otherwise the city alone is
                // returned.
                if(string.IsNullOrEmpty(company?.Addresses.FirstOrDefault()?.City))
                {
                    return company?.Addresses.FirstOrDefault()?.AddressText;
                }
                return company?.Addresses.FirstOrDefault()?.City;
            }
        }

        private AddressBaseViewModel primaryAddress;
        /// <summary>
        /// Returns the company's primary address view model instance
        /// </summary>
        public AddressBaseViewModel PrimaryAddress
        {
            get
            {
                if (primaryAddress == null)
                {
                    // Passing null makes the factory build an empty address; the result is marked
                    // primary whether or not the company had an address.
                    primaryAddress = CreateAddress(IsNew || company.Addresses == null || company.Addresses.Count == 0
                            ? null
                            : company.Addresses.FirstOrDefault());
                    primaryAddress.IsPrimary = true;
                }
                return primaryAddress;
            }
        }

        private BranchBaseViewModel primaryBranch;
        /// <summary>
        /// Returns the company's primary branch view model instance
        /// </summary>
        public BranchBaseViewModel PrimaryBranch
        {
            get
            {
                if (primaryBranch == null)
                {
                    // Same rule as the primary address: an empty or new company produces a branch
                    // view model built from null.
                    primaryBranch = CreateBranch(IsNew || company.Branches == null || company.Branches.Count == 0
                        ? null
                        : company.Branches.FirstOrDefault());
                }
                return primaryBranch;
            }
        }

        /// <summary>
        /// Returns the company addresses manager
        /// </summary>
        public EditCompanyAddressesBaseViewModel CompanyAddresses
        {
            get
            {
                if (companyAddresses == null)
                {
                    // An empty address list is passed on as null, the same as for a new company,
                    // so the factory never receives an empty collection.
                    companyAddresses = CreateCompanyAddresses(IsNew || company.Addresses == null || company.Addresses.Count == 0
                        ? null
                        : company.Addresses);
                }
                return companyAddresses;
            }
        }

        /// <summary>
        /// Returns the company bank accounts manager
        /// </summary>
        public EditBankAccountsBaseViewModel CompanyBankAccounts
        {
            get
            {
                if (companyBankAccounts == null)
                {
                    companyBankAccounts = CreateCompanyBankAccounts(IsNew || company.BankAccounts == null || company.BankAccounts.Count == 0
                        ? null
                        : company.BankAccounts);
                }
                return companyBankAccounts;
            }
        }

        /// <summary>
        /// Returns the company groups manager
        /// </summary>
        public EditCompanyGroupsBaseViewModel CompanyGroups
        {
            get
            {

                if (companyGroups == null)
                {
                    // Unlike addresses and bank accounts, groups, branches and card numbers pass
                    // the company collection through even when it is empty or null.
                    companyGroups = CreateCompanyGroups(IsNew ? null : company.Groups);
                }
                return companyGroups;
            }
        }

        /// <summary>
        /// Returns the company branches manager
        /// </summary>
        public EditBranchesBaseViewModel CompanyBranches
        {
            get
            {
                if (companyBranches == null)
                {
                    companyBranches = CreateCompanyBranches(IsNew ? null : company.Branches);
                }
                return companyBranches;
            }
        }

        /// <summary>
        /// Returns the company card number editor
        /// </summary>
        public EditCompanyCardNumbersBaseViewModel CompanyCardNumbers
        {
            get
            {
                if (companyCardNumbers == null)
                {
                    companyCardNumbers = CreateCompanyCardNumbers(IsNew ? null : company.CardNumbers);
                }
                return companyCardNumbers;
            }
        }

        public bool IsEditing
        {
            get { return isEditing; }
            set { isEditing = value; }
        }

        public GroupsTreeViewModel<ICompanyGroup> GroupsTreeManager
        {
            get { return groupsTreeManager; }
        }

        /// <summary>
        /// Returns the underlying edited company.
        /// </summary>
        public ICompany Company
        {
            get { return company; }
            set { company = value; }
        }

        private int selectedIndex;
        /// <summary>
        /// Selected index of the expander tab (Company details, Addresses, Bank Accounts, etc.)
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                {
                    return;
                }

                selectedIndex = value;
                // Focus moves before the change notification, so a bound view receives the new
                // index only after focus has already shifted.
                MoveFocus();
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        private bool companyDetailsAreExpanded;
        /// <summary>
        /// Gets or sets the value indicatig whether company details expander is expanded
        /// </summary>
        public bool CompanyDetailsAreExpanded
        {
            get { return companyDetailsAreExpanded; }
            set
            {
                if (companyDetailsAreExpanded == value)
                {
                    return;
                }

                companyDetailsAreExpanded = value;
                OnPropertyChanged(nameof(CompanyDetailsAreExpanded));

                // Collapsing the details section hands focus to the primary branch instead.
                if (companyDetailsAreExpanded)
                {
                    CompanyDetails.Focus();
                }
                else
                {
                    PrimaryBranch.Focus();
                }
            }
        }

        private string companyPrimaryPhone;
        /// <summary>
        /// Sets or gets company phone to accepts special chars '()-+ '
        /// </summary>
        public string CompanyPrimaryPhone
        {
            get
            {
                if (companyPrimaryPhone == null)
                {
                    // Null is normalised to an empty string on read, so bindings never see null.
                    companyPrimaryPhone = string.Empty;
                }
                return companyPrimaryPhone;
            }
            set
            {
                if (value == companyPrimaryPhone)
                {
                    return;
                }
                companyPrimaryPhone = value;
                OnPropertyChanged(nameof(CompanyPrimaryPhone));
            }
        }

        public EditCompanyBaseViewModel(IUnityContainer container, ICompany company, GroupsTreeViewModel<ICompanyGroup> groupsTreeManager, ICompaniesListHelper companiesListHelper)
        {
            this.Container = container;
            this.company = company;
            this.groupsTreeManager = groupsTreeManager;
            this.CompaniesListHelper = companiesListHelper;

            // PrimaryAddress is read here, so the primary address view model is always created
            // while the object is being built. Virtual CreateAddress therefore runs before any
            // derived constructor body has run.
            var phones = PrimaryAddress.AddressPhones.ItemNomenclatures.Where(n => n != null && n.IsValid);
            if (phones != null)
            {
                // The last valid phone becomes the primary phone. For example, with valid phones
                // A, B and C, C is taken.
                if (phones.Count() > 0)
                {
                    companyPrimaryPhone = ((AddressPhone)PrimaryAddress.AddressPhones.ItemNomenclatures.Where(n => n != null && n.IsValid).LastOrDefault().NomenclatureModel).PhoneNumber;
                }
            }

        }

        /// <summary>
        /// Moves the focus to the currently selected tab
        /// </summary>
        private void MoveFocus()
        {

            switch (selectedIndex)
            {
                case 0:
                    CompanyDetails.Focus();
                    break;

                case 1:
                    // Addresses, bank accounts and branches all go through their lazy properties,
                    // so the managers are created on demand.
                    if (CompanyAddresses.SelectedAddress != null)
                    {
                        CompanyAddresses.SelectedAddress.Focus();
                    }
                    break;

                case 2:
                    if (CompanyBankAccounts.SelectedBankAccount != null)
                    {
                        CompanyBankAccounts.SelectedBankAccount.Focus();
                    }
                    break;

                case 3:
                    if (CompanyBranches.SelectedBranch != null)
                    {
                        CompanyBranches.SelectedBranch.Focus();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Initializes the company observers
        /// </summary>
        public virtual void InitCompanyObservers()
        {

        }

        #region Methods

        /// <summary>
        /// Clears the current unsaved changes
        /// </summary>
        public void ClearCurrentChanges()
        {
            // Each collection is restored from its snapshot, and its field is then nulled so the
            // next property read rebuilds the view model from the company model. Details are
            // restored in place and are never rebuilt.
            if (currentCompanyAddresses != null)
            {
                currentCompanyAddresses.ReloadData(companyAddresses);
                companyAddresses = null;
                OnPropertyChanged(nameof(CompanyAddresses));
            }

            if (currentCompanyBankAccounts != null)
            {
                currentCompanyBankAccounts.ReloadData(companyBankAccounts);
                companyBankAccounts = null;
                OnPropertyChanged(nameof(CompanyBankAccounts));
            }

            if (currentCompanyBranches != null)
            {
                currentCompanyBranches.ReloadData(companyBranches);
                companyBranches = null;
                OnPropertyChanged(nameof(CompanyBranches));
            }

            if (currentCompanyGroups != null)
            {
                currentCompanyGroups.ReloadData(companyGroups);
                companyGroups = null;
                OnPropertyChanged(nameof(CompanyGroups));
            }

            if (cardNumbersDataHelper != null)
            {
                cardNumbersDataHelper.ReloadData(companyCardNumbers);
                companyCardNumbers = null;
                OnPropertyChanged(nameof(CompanyCardNumbers));
            }

            if (currentCompanyDetails != null)
            {
                currentCompanyDetails.ReloadData(companyDetails);
            }

            // The primary address and branch are dropped without a reload, so they are rebuilt
            // lazily from the company on next access.
            primaryBranch = null;
            primaryAddress = null;
        }

        /// <summary>
        /// Checks for duplicates in database
        /// </summary>
        /// <param name="isCompanyView">True for a company, false for my company; selects the message text</param>
        /// <returns>The list of validation errors that were discovered during the validation</returns>
        public List<ValidationResult> CheckDatabaseForDuplicates(bool isCompanyView)
        {
            var result = new List<ValidationResult>();

            // Check for duplicate bulstats of companies in database
            if (CompaniesListHelper.CheckForBulstatDuplicates(this) == true)
            {
                // Both checks are independent, so a company can receive two critical errors at
                // once.
                result.Add(new ValidationResult(
                 ErrorLevel.Critical,
                Translator.GetString(isCompanyView ? "strCompanyBulstatExists" : "strPelneLiaBulstatExists")));
            }

            // Check for duplicate names of companies in database
            if (CompaniesListHelper.CheckForNameDuplicates(this))
            {
                result.Add(new ValidationResult(
                ErrorLevel.Critical,
               Translator.GetString(isCompanyView ? "strCompanyNameExists" : "strPelneLiaNameExists")));
            }

            return result;
        }

        /// <summary>
        /// Opens the company for editing.
        /// Creates temporary data storages for rollback scenario.
        /// </summary>
        public virtual void BeginEdit()
        {
            // For safety reasons, always go to the first tab when entering edit mode.
            // This forces the edited company fields to lose focus, so any pending changes are stored.
            SelectedIndex = 0;
            // Snapshots are skipped for newly added companies, so CancelEdit cannot restore them.
            IsEditing = true;
            if (!IsNewlyAdded)
            {
                // The helpers are created once, keyed on the details helper; later BeginEdit calls
                // only retake the snapshots.
                if (currentCompanyDetails == null)
                {
                    currentCompanyAddresses = CreateEditAddressesDataHelper();
                    currentCompanyBankAccounts = CreateEditBankAccountsDataHelper();
                    currentCompanyBranches = CreateEditBranchesDataHelper();
                    currentCompanyDetails = CreateCompanyDetailsDataHelper();
                    currentCompanyGroups = new EditCheckableGroupsDataHelper<ICompanyGroup>();
                    cardNumbersDataHelper = new EditValuesListDataHelper<ICompanyCardNumber>();
                    addressDataHelper = new AddressDataHelper();
                    branchDataHelper = CreateBranchDatahelper();
                }
                currentCompanyAddresses.Remember(CompanyAddresses);
                currentCompanyBankAccounts.Remember(CompanyBankAccounts);
                currentCompanyBranches.Remember(CompanyBranches);
                currentCompanyDetails.Remember(CompanyDetails);
                currentCompanyGroups.Remember(CompanyGroups);
                cardNumbersDataHelper.Remember(CompanyCardNumbers, typeof(CompanyCardNumberDataHelper));
                addressDataHelper.Remember(PrimaryAddress);
                branchDataHelper.Remember(PrimaryBranch);
            }
            // This runs even for newly added companies and after the snapshots are taken, so the
            // snapshot reflects the groups state from before editing started.
            CompanyGroups.BeginEdit();
            CompanyDetailsAreExpanded = true;
        }

        /// <summary>
        /// Ends the edit mode. Clears temporary data storages.
        /// </summary>
        public virtual void EndEdit()
        {
            // EndEdit keeps the snapshot helpers, so a later CancelEdit would restore the state
            // captured at the last BeginEdit.
            IsEditing = false;
            IsNewlyAdded = false;
            IsChanged = false;
        }

        /// <summary>
        /// Cancels the edit mode. Reverts to initial data.
        /// </summary>
        public void CancelEdit()
        {
            // Newly added companies have no snapshots; cancelling only re-raises the primary
            // address notification.
            if (!IsNewlyAdded)
            {
                if (currentCompanyAddresses != null)
                {
                    currentCompanyAddresses.ReloadData(CompanyAddresses);
                }

                if (currentCompanyBankAccounts != null)
                {
                    currentCompanyBankAccounts.ReloadData(CompanyBankAccounts);
                }

                if (currentCompanyBranches != null)
                {
                    currentCompanyBranches.ReloadData(CompanyBranches);
                }

                if (currentCompanyDetails != null)
                {
                    currentCompanyDetails.ReloadData(CompanyDetails);
                }

                if (currentCompanyGroups != null)
                {
                    currentCompanyGroups.ReloadData(CompanyGroups);
                }

                if (cardNumbersDataHelper != null)
                {
                    cardNumbersDataHelper.ReloadData(CompanyCardNumbers);
                }
    
                if (addressDataHelper != null)
                {
                    addressDataHelper.ReloadData(PrimaryAddress);
                }

                if (branchDataHelper != null)
                {
                    branchDataHelper.ReloadData(PrimaryBranch);
                }
            }
            // Tells bindings that PrimaryAddress may have changed after the rollback.
            RefreshPrimaryAddress();
        }

        /// <summary>
        /// Saves all changes
        /// </summary>
        /// <param name="dbService">The companies database service. All external services are created using it.</param>
        public virtual void Save(ICompaniesDatabaseService dbService)
        {
            // Details must be saved first: the returned company supplies the collections that
            // every later save writes into, and a new company gets its instance here.
            company = CompanyDetails.Save(dbService);
            CompanyAddresses.Save(company.Addresses, dbService);
            CompanyBankAccounts.Save(company.BankAccounts, dbService);
            CompanyGroups.SaveChanges(company.Groups, dbService);
            CompanyBranches.Save(company.Branches, dbService);
            // Card numbers use their own service created from dbService; every other part receives
            // dbService directly.
            CompanyCardNumbers.SaveChanges(company.CardNumbers, dbService.CreateService<ICompanyCardNumbersDatabaseService>());
            // The primary address and branch are saved after the collection managers, into the
            // same Addresses and Branches collections.
            PrimaryAddress.Save(company.Addresses, dbService);
            PrimaryBranch.Save(company.Branches, dbService);
            IsChanged = false;
        }

        /// <summary>
        /// Clears the IsChanged property from all child models.
        /// Use this method for innitial eddid or saved Company to stop tracking changes.
        /// </summary>
        public void ClearIsChanged()
        {
            // Only view models that already exist are reset; this method never triggers lazy
            // creation.
            if (companyDetails != null)
            {
                companyDetails.IsChanged = false;
            }
            if (companyAddresses != null)
            {
                companyAddresses.IsChanged = false;
            }
            if (companyBankAccounts != null)
            {
                companyBankAccounts.IsChanged = false;
            }
            if (companyGroups != null)
            {
                companyGroups.IsChanged = false;
            }
            if (companyBranches != null)
            {
                companyBranches.IsChanged = false;
            }
            if (companyCardNumbers != null)
            {
                companyCardNumbers.IsChanged = false;
            }
            if (primaryAddress != null)
            {
                primaryAddress.IsChanged = false;
            }
            if (primaryBranch != null)
            {
                primaryBranch.IsChanged = false;
            }
            IsChanged = false;
        }
        #endregion

        #region Factory methods

        /// <summary>
        /// Factory method for creating a company details base view model.
        /// Override this method in derived classes to return specialized instances.
        /// </summary>
        /// <param name="currCompany">The editable company</param>
        /// <returns>An instance of the desired company details derived class</returns>
        protected virtual CompanyDetailsBaseViewModel CreateCompanyDetails(ICompany currCompany)
        {
            return new CompanyDetailsBaseViewModel(Container, currCompany, this);
        }

        /// <summary>
        /// Factory method for creating an address base view model.
        /// Override this method in derived classes to return specialized instances.
        /// </summary>
        /// <param name="address">The editable address</param>
        /// <returns>An instance of the desired address derived class</returns>
        protected virtual AddressBaseViewModel CreateAddress(IAddress address)
        {
            return new AddressBaseViewModel(Container, address);
        }

        /// <summary>
        /// Factory method for creating a branch base view model.
        /// Override this method in derived classes to return specialized instances.
        /// </summary>
        /// <param name="branch">The editable branch</param>
        /// <returns>An instance of the desired branch derived class</returns>
        protected virtual BranchBaseViewModel CreateBranch(IBranch branch)
        {
            return new BranchBaseViewModel(Container, branch);
        }

        /// <summary>
        /// Factory method for creating a company addresses manager base view model.
        /// Override this method in derived classes to return specialized instances.
        /// </summary>
        /// <param name="sourceCollection">The editable company addresses collection</param>
        /// <returns>An instance of the desired company addresses derived class</returns>
        protected virtual EditCompanyAddressesBaseViewModel CreateCompanyAddresses(IEnumerable<IAddress> sourceCollection)
        {
            return new EditCompanyAddressesBaseViewModel(Container, sourceCollection, this);
        }

        /// <summary>
        /// Factory method for creating a company addresses temporary data storages.
        /// Never returns null.
        /// </summary>
        /// <returns>An instance of <see cref="EditAddressesDataHelper"/></returns>
        protected virtual EditAddressesDataHelper CreateEditAddressesDataHelper()
        {
            return new EditAddressesDataHelper();
        }

        /// <summary>
        /// Factory method for creating a base view model for manager class for company bank accounts.
        /// Override this method in derived classes to return specialized instances.
        /// </summary>
        /// <param name="sourceCollection">The editable company bank accounts collection</param>
        /// <returns>An instance of the desired bank accounts derived class</returns>
        protected virtual EditBankAccountsBaseViewModel CreateCompanyBankAccounts(IEnumerable<IBankAccount> sourceCollection)
        {
            return new EditBankAccountsBaseViewModel(Container, sourceCollection, this);
        }

        /// <summary>
        /// Factory method for creating a bank account temporary data storages.
        /// Never returns null.
        /// </summary>
        /// <returns>An instance of <see cref="EditBankAccountsDataHelper"/></returns>
        protected virtual EditBankAccountsDataHelper CreateEditBankAccountsDataHelper()
        {
            return new EditBankAccountsDataHelper();
        }

        /// <summary>
        /// Factory method for creating a base view model for manager class for company groups.
        /// </summary>
        /// <param name="sourceCollection">The editable company groups collection</param>
        /// <returns>An instance of <see cref="EditCompanyGroupsBaseViewModel"/></returns>
        protected virtual EditCompanyGroupsBaseViewModel CreateCompanyGroups(ICollection<ICompanyGroup> sourceCollection)
        {
            return new EditCompanyGroupsBaseViewModel(Container, sourceCollection, this);
        }

        /// <summary>
        /// Factory method for creating a base view model for manager class for company branches.
        /// </summary>
        /// <param name="sourceCollection">The editable company branches collection</param>
        /// <returns>An instance of the desired company branches manager derived class</returns>
        protected virtual EditBranchesBaseViewModel CreateCompanyBranches(IEnumerable<IBranch> sourceCollection)
        {
            return new EditBranchesBaseViewModel(Container, sourceCollection, this);
        }

        /// <summary>
        /// Factory method for creating a branches temporary data storages.
        /// Never returns null.
        /// </summary>
        /// <returns>An instance of <see cref="EditBranchesDataHelper"/></returns>
        protected virtual EditBranchesDataHelper CreateEditBranchesDataHelper()
        {
            return new EditBranchesDataHelper();
        }

        /// <summary>
        /// Factory method for creating a company details temporary data storages.
        /// </summary>
        /// <returns>An instance of <see cref="CompanyDetailsDataHelper"/></returns>
        protected virtual CompanyDetailsDataHelper CreateCompanyDetailsDataHelper()
        {
            return new CompanyDetailsDataHelper();
        }

        /// <summary>
        /// Factory method for creating a BranchDatahelper temporary data storages.
        /// </summary>
        /// <returns>An instance of <see cref="BranchDataHelper"/></returns>
        protected virtual BranchDataHelper CreateBranchDatahelper()
        {
            return new BranchDataHelper();
        }

        /// <summary>
        /// Factory method for creating a base view model for manager class for company card numbers.
        /// Override this method in derived classes to return specialized instances.
        /// </summary>
        /// <param name="sourceCollection">The editable company card numbers collection</param>
        /// <returns>An instance of the desired company card numbers derived class</returns>
        protected virtual EditCompanyCardNumbersBaseViewModel CreateCompanyCardNumbers(IEnumerable<ICompanyCardNumber> sourceCollection)
        {
            return new EditCompanyCardNumbersBaseViewModel(Container, sourceCollection, this);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the edited company. Verifies all company-wide data.
        /// Override this method in derived classes to verify specialized company data.
        /// </summary>
        /// <returns>The list of validation errors that were discovered during the validation</returns>
        public virtual List<ValidationResult> Validate()
        {
            var result = new List<ValidationResult>();
            // Outside edit mode no checks run and the list is empty. Card numbers are not
            // validated here, and the duplicate check always uses the company message texts, never
            // the my-company ones.
            if (IsEditing)
            {
                result.AddRange(CompanyDetails.Validate(IsPelneLia));
                result.AddRange(CompanyAddresses.Validate());
                result.AddRange(CompanyBankAccounts.Validate());

                result.AddRange(CompanyGroups.Validate());
                result.AddRange(CompanyBranches.Validate());
                result.AddRange(CheckDatabaseForDuplicates(true));
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Sets using this property will set IsChanged to be true and will 
        /// send <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> event with property name <see cref="IsChanged"/>
        /// </summary>
        public void SetIsChanged()
        {
            // Raises the notification explicitly, which suggests the IsChanged setter does not
            // raise it on its own.
            IsChanged = true;
            OnPropertyChanged("IsChanged");
        }

        public void RefreshPrimaryAddress()
        {
            OnPropertyChanged(nameof(PrimaryAddress));
        }

        /// <summary>
        /// This method is overriden in derived classes
        /// </summary>
        public virtual void OnCompanyVatNumberOrBulstatChanged()
        {

        }
    }
}
