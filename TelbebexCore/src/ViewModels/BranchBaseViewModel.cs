/*
 * Holds the editable state of one company branch, copied from an IBranch model at construction, or
 * left empty when no model is given, and writes it back in Save. The usage type selector drives
 * the visibility and frequent-use flags. The address and card-number editors are built lazily on
 * first access through overridable factories. Save either resolves a fresh model from the
 * container or fetches the context copy of the existing one, copies the fields, saves the address
 * and card numbers, and then links the saved card numbers back to the branch. The collection
 * overload of Save also skips unnamed branches and adds newly created models to the caller's
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Validation;
using Telbebex.Core.ViewModels.Nomenclatures;
using Unity;

namespace Telbebex.Core.ViewModels
{
    public class BranchBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Null for a branch not yet saved; IsNew is derived from it, and Save replaces it with the
        /// model it writes to.
        /// </summary>
        private IBranch branch;
        private String name;
        private String code;
        private String contactName;
        private bool isVisible;
        private bool isFrequentlyUsed;
        private String description;
        private UsageType selectedBranchUsageType;
        private AddressBaseViewModel addressViewModel;
        private bool isDeleted;

        private EditBranchCardNumbersBaseViewModel branchCardNumbers;

        /// <summary>
        /// A null branch means a new branch: the fields stay empty, visibility defaults to true and
        /// the usage type is left at the enum's default value.
        /// </summary>
        public BranchBaseViewModel(IUnityContainer container, IBranch branch)
        {
            Container = container;

            this.branch = branch;

            if(!IsNew)
            {
                this.name = this.branch.Name;
                this.code = this.branch.Code;
                this.contactName = this.branch.ContactName;
                // Nullable model flags are read with defaults: a missing visibility counts as
                // visible, and a missing frequent-use flag counts as not frequently used.
                this.isVisible = branch.IsVisible != null ? (bool)branch.IsVisible : true;
                this.isFrequentlyUsed = branch.IsFrequentlyUsed != null ? (bool)branch.IsFrequentlyUsed : false;

                // Frequent use wins over visibility when picking the usage type. For example,
                // IsVisible false with IsFrequentlyUsed true gives FrequentlyUsed while the
                // isVisible field stays false; both flags null gives Visible.
                if (branch.IsFrequentlyUsed != null && (bool)branch.IsFrequentlyUsed)
                {
                    selectedBranchUsageType = UsageType.FrequentlyUsed;
                }
                else if (branch.IsVisible != null)
                {
                    selectedBranchUsageType = (bool)branch.IsVisible == true ? UsageType.Visible : UsageType.Hide;
                }
                else
                {
                    selectedBranchUsageType = UsageType.Visible;
                }

                this.description = branch.Description;
            }
            else
            {
                isVisible = true;
            }

            isDeleted = false;
        }

        public IBranch Branch
        {
            get
            {
                return branch;
            }
        }

        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                if (name == value)
                {
                    return;
                }
                name = value;
                OnPropertyChanged("Name", true);
            }
        }
        public String Code
        {
            get
            {
                return code;
            }
            set
            {
                if (code == value)
                {
                    return;
                }
                code = value;
                OnPropertyChanged("Code", true);
            }
        }
        public String ContactName
        {
            get
            {
                return contactName;
            }
            set
            {
                if (contactName == value)
                {
                    return;
                }
                contactName = value;
                OnPropertyChanged("ContactName", true);
            }
        }
        /// <summary>
        /// A new branch reports primary until Save creates its model; it is then stored with the
        /// model's own flag, not primary.
        /// </summary>
        public bool IsPrimary
        {
            get
            {
                return IsNew || branch.IsPrimary;
            }
        }
        public AddressBaseViewModel Address
        {
            get
            {
                // Created once on first read, from the model's address or from null for a new
                // branch, and handed to the AddressInitialized hook; a value assigned through the
                // setter bypasses that hook.
                if (addressViewModel == null)
                {
                    addressViewModel = CreateAddressViewModel(IsNew ? null : branch.Address);
                    AddressInitialized(addressViewModel);
                }
                return addressViewModel;
            }
            set
            {
                if (addressViewModel == value)
                {
                    return;
                }
                addressViewModel = value;
                OnPropertyChanged("Address", true);
            }
        }

        public EditBranchCardNumbersBaseViewModel BranchCardNumbers
        {
            get
            {
                // Same lazy pattern as Address: a new branch starts from a null card-number
                // collection, and BranchCardnumbersInitializaed runs only when the editor is first
                // built.
                if (branchCardNumbers == null)
                {
                    branchCardNumbers = CreateCompanyCardNumbers(IsNew ? null : branch.CardNumbers);
                    BranchCardnumbersInitializaed(branchCardNumbers);
                }
                return branchCardNumbers;
            }
        }

        /// <summary>
        /// Read-only; it is set from the model in the constructor and afterwards changes only
        /// through SelectedBranchUsageType.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
        }

        public bool IsFrequentlyUsed
        {
            get
            {
                return isFrequentlyUsed;
            }
        }

        public UsageType SelectedBranchUsageType
        {
            get
            {
                return selectedBranchUsageType;
            }
            set
            {
                if (selectedBranchUsageType == value)
                {
                    return;
                }
                selectedBranchUsageType = value;
                OnPropertyChanged("SelectedBranchUsageType", true);

                // Maps the chosen type onto the two flags Save writes: Hide clears both, Visible
                // sets only visibility, and FrequentlyUsed sets only frequent use and clears
                // visibility.
                if (selectedBranchUsageType == UsageType.Hide)
                {
                    isVisible = false;
                    isFrequentlyUsed = false;
                }
                else if (selectedBranchUsageType == UsageType.Visible)
                {
                    isVisible = true;
                    isFrequentlyUsed = false;
                }
                else if (selectedBranchUsageType == UsageType.FrequentlyUsed)
                {
                    isVisible = false;
                    isFrequentlyUsed = true;
                }
            }
        }

        public String Description
        {
            get
            {
                return description;
            }
            set
            {
                if (description == value)
                {
                    return;
                }
                description = value;
                OnPropertyChanged("Description", true);
            }
        }

        public bool IsNew
        {
            get
            {
                // True until Save assigns a model, so a view model built with null stops being new
                // after its first Save.
                return branch == null;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return isDeleted;
            }
            set
            {
                if (isDeleted == value)
                {
                    return;
                }
                isDeleted = value;
                OnPropertyChanged("IsDeleted", true);
            }
        }

        /// <summary>
        /// Overridable hooks called right after the lazy address or card-number editor is created;
        /// empty here.
        /// </summary>
        protected virtual void AddressInitialized(AddressBaseViewModel address)
        {
        }

        protected virtual void BranchCardnumbersInitializaed(EditBranchCardNumbersBaseViewModel cardNumbers)
        {
            
        }

        protected virtual EditBranchCardNumbersBaseViewModel CreateCompanyCardNumbers(IEnumerable<IBranchCardNumber> sourceCollection)
        {
            return new EditBranchCardNumbersBaseViewModel(Container, sourceCollection);
        }

        protected ValidationResult ValidateName()
        {
            // IsNullOrEmpty lets a name made of spaces pass; a null or empty name gives a critical
            // error whose message is looked up by key.
            if (string.IsNullOrEmpty(Name))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strBranchNameIsEmpty"));
            }
            return ValidationResult.NoError;
        }

        protected ValidationResult ValidateCode()
        {
            if (string.IsNullOrEmpty(Code))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strBranchCodeIsEmpty"));
            }
            return ValidationResult.NoError;
        }

        #region Save
        protected virtual AddressBaseViewModel CreateAddressViewModel(IAddress address)
        {
            return new AddressBaseViewModel(Container, address);
        }

        /// <summary>
        /// Saves this entity into the database
        /// </summary>
        /// <param name="service">IDataModelService to use for writing changes into the database</param>
        public virtual void Save(IDataModelService service)
        {
            // Skips existing branches with no changes and any branch marked deleted; a new branch
            // that is not deleted is always written.
            if ((!IsNew && !IsChanged) || IsDeleted)
            {
                return;
            }

            if (IsNew)
            {
                // From this assignment on, IsNew is false, both for the rest of Save and
                // afterwards.
                this.branch = Container.Resolve<IBranch>();
            }
            else
            {
                // The service must implement ICompaniesDatabaseService for this cast to succeed;
                // the returned branch replaces the held model and receives the field writes below.
                this.branch = ((ICompaniesDatabaseService)service).GetContextCompanyBranch(this.branch);
            }

            this.branch.Name = Name;
            this.branch.Code = Code;
            this.branch.ContactName = ContactName;
            this.branch.IsVisible = IsVisible;
            this.branch.IsFrequentlyUsed = IsFrequentlyUsed;
            this.branch.Description = Description;
            this.branch.IsPrimary = IsPrimary;

            // Captured before Address.Save so the check reflects the address as it was when Save
            // began; only a newly created address is attached to the branch, and an existing one
            // is not reassigned.
            bool isNewAddress = Address.IsNew;
            Address.Save(service);
            if (isNewAddress)
            {
                this.branch.Address = Address.Address;
            }

            // Card numbers are saved first because saving a new card number is what creates its
            // NomenclatureModel, which the loop below then links to this branch.
            BranchCardNumbers.SaveChanges(this.branch.CardNumbers, service.CreateService<IBranchCardNumbersDatabaseService>());

            // Only items whose IsValid is true get the branch link.
            foreach (var cardNumber in BranchCardNumbers.ItemNomenclatures.Where(n => n.IsValid))
            {
                cardNumber.NomenclatureModel.Branch = this.branch;
            }

            // Cleared last, so a later Save with no further edits returns at the first check.
            IsChanged = false;

        }

        /// <summary>
        /// Saves this entity into the database
        /// </summary>
        /// <param name="sourceCollection">Collection containing this entity's model</param>
        /// <param name="service">IDataModelService to use for writing changes into the database</param>
        public void Save(ICollection<IBranch> sourceCollection, IDataModelService service)
        {
            // Unlike the one-argument overload, this returns before saving when the name is null
            // or empty, so an unnamed branch is neither written nor added.
            if ((!IsNew && !IsChanged))
            {
                return;
            }
            if (String.IsNullOrEmpty(this.Name))
            {
                return;
            }
            // Captured before Save replaces the model. isNew && !IsNew holds only when the branch
            // was new and Save actually created a model; a new branch marked deleted returns
            // early, keeps a null model and is not added.
            bool isNew = IsNew;
            this.Save(service);
            if (isNew && !IsNew)
            {
                sourceCollection.Add(branch);
            }
        }
        #endregion

        #region Validate

        /// <summary>
        /// Combines the name and code checks with the address editor's results; reading Address
        /// here builds that editor if it was not built yet.
        /// </summary>
        public virtual List<ValidationResult> Validate()
        {
            List<ValidationResult> result = new List<ValidationResult>();

            result.AddOnError(ValidateName(), ValidateCode());

            result.AddRange(Address.Validate());

            return result;
        }
        #endregion


        #region Focus
        /// <summary>
        /// Empty overridable hook.
        /// </summary>
        public virtual void Focus()
        {
        }
        #endregion
    }
}
