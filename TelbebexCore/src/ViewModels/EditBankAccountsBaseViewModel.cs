/*
 * Manages the bank account list of a company being edited, wrapping each IBankAccount of the
 * source in a BankAccountBaseViewModel on first access. Removal is soft: the delete command marks
 * the selected account deleted, BankAccounts hides it, and Save later removes its model from the
 * caller's collection. DeleteBankAccountsFromList, by contrast, disposes view models and drops
 * them for good. Whether the company is new comes from the shared ICompaniesHelper, which is also
 * notified when an account is added. Save writes every visible account through a banks database
 * service and adds newly created models to the collection.
 */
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

namespace Telbebex.Core.ViewModels
{
    public class EditBankAccountsBaseViewModel : BaseViewModel
    {
        private ObservableCollection<BankAccountBaseViewModel> bankAccounts;
        /// <summary>
        /// Kept only to build the view model list lazily; a null source gives an empty list.
        /// </summary>
        private IEnumerable<IBankAccount> bankAccountsSource;
        private BankAccountBaseViewModel selectedBankAccount;

        private DelegateCommand<object> deleteBankAccountCommand;
        private DelegateCommand<object> createNewBankAccountCommand;

        public EditBankAccountsBaseViewModel(IUnityContainer container, IEnumerable<IBankAccount> bankAccountsSource, ICompaniesHelper companiesHelper)
        {
            Container = container;
            this.bankAccountsSource = bankAccountsSource;
            CompaniesHelper = companiesHelper;
        }
      
        internal ObservableCollection<BankAccountBaseViewModel> InternalBankAccounts
        {
            get
            {
                if (bankAccounts == null)
                {
                    if (bankAccountsSource != null)
                    {
                        // Built once from the source. The first account not marked deleted becomes
                        // selected, which also refreshes the delete command; with a null source
                        // nothing is selected.
                        bankAccounts = new ObservableCollection<BankAccountBaseViewModel>(bankAccountsSource.Select(b => CreateBankAccount(b)));
                        SelectedBankAccount = bankAccounts.FirstOrDefault(b => !b.IsDeleted);
                    }
                    else
                    {
                        bankAccounts = new ObservableCollection<BankAccountBaseViewModel>();
                    }
                }
                return bankAccounts;
            }          
        }

        /// <summary>
        /// Gets the list of Bank accounts
        /// </summary>
        public IEnumerable<BankAccountBaseViewModel> BankAccounts
        {
            get
            {
                // Lazy query over the full list that skips soft-deleted accounts; it is
                // re-evaluated on each enumeration.
                return InternalBankAccounts.Where(ba => !ba.IsDeleted);
            }
        }
        /// <summary>
        /// Gets or sets the selected Bank account
        /// </summary>
        public BankAccountBaseViewModel SelectedBankAccount
        {
            get
            {
                return selectedBankAccount;
            }
            set
            {
                if (selectedBankAccount == value)
                {
                    return;
                }
                selectedBankAccount = value;
                OnPropertyChanged("SelectedBankAccount", true);
                // Runs after the change notification, so overrides see the new selection already
                // stored.
                SelectedBankAccountChanged(selectedBankAccount);
            }
        }

        public bool IsNew
        {
            get
            {
                return CompaniesHelper.IsNew;
            }
        }

        protected ICompaniesHelper CompaniesHelper { get; private set; }

        public DelegateCommand<object> DeleteBankAccountCommand
        {
            get
            {
                if (deleteBankAccountCommand == null)
                {
                    // Enabled only while an account is selected; executing it marks that account
                    // deleted rather than removing it.
                    deleteBankAccountCommand = new DelegateCommand<object>((arg) =>
                    {
                        RemoveBankAccount(SelectedBankAccount);
                    },(o) => SelectedBankAccount != null);
                }
                return deleteBankAccountCommand;
            }
        }

        public DelegateCommand<object> CreateNewBankAccountCommand
        {
            get
            {
                if (createNewBankAccountCommand == null)
                {
                    createNewBankAccountCommand = new DelegateCommand<object>(CreateNewBankAccount);
                }
                return createNewBankAccountCommand;
            }
        }

        private void CreateNewBankAccount(object obj)
        {
            // Built from a null model, then added to the list, which flags the change on the
            // shared helper, and then selected.
            var ba = CreateBankAccount(null);
            AddBankAccount(ba);
            SelectedBankAccount = ba;
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first. The account view models are disposed only if the list was
            // ever built, so disposing before first access creates nothing.
            base.Dispose(disposing);
            if(disposing)
            {
                if(bankAccounts != null)
                {
                    foreach (var acc in bankAccounts)
                    {
                        acc.Dispose();
                    }
                }
            }
        }

        private void RefreshCommands()
        {
            // Makes bound controls re-query whether delete can run after the selection changes.
            DeleteBankAccountCommand.RaiseCanExecuteChanged();
        }
        #region Handle IViewModel methods

        #region UI
        /// <summary>
        /// Handles the event when the selected bank account is changed
        /// </summary>
        /// <param name="newSelectedBankAccount">New selected Bank account</param>
        protected virtual void SelectedBankAccountChanged(BankAccountBaseViewModel newSelectedBankAccount)
        {
            RefreshCommands();
        }
        #endregion
        #endregion

        #region Add/remove elements

        /// <summary>
        /// Adds a new Bank account
        /// </summary>
        /// <param name="bankAccount">Bank account to add</param>
        public void AddBankAccount(BankAccountBaseViewModel bankAccount)
        {
            InternalBankAccounts.Add(bankAccount);

            OnPropertyChanged("BankAccounts", true);
            // Flags the change on the shared helper as well as on this list.
            CompaniesHelper.SetIsChanged();
        }
        /// <summary>
        /// Removes a Bank account
        /// </summary>
        /// <param name="bankAccount">Bank account to remove</param>
        public void RemoveBankAccount(BankAccountBaseViewModel bankAccount)
        {
            // Soft delete: the account stays in the internal list so that Save can remove its
            // model from the source collection.
            bankAccount.IsDeleted = true;
            OnPropertyChanged("BankAccounts", true);
        }

        /// <summary>
        /// Removes the specified Bank account from list (after it has been successfully deleted from database)
        /// </summary>
        /// <param name="viewModels">The ba to remove</param>
        public void DeleteBankAccountsFromList(IEnumerable<BankAccountBaseViewModel> viewModels)
        {
            // ToList takes a snapshot first, so passing a query over this same list, such as
            // BankAccounts, does not fail when items are removed during enumeration.
            foreach (var model in viewModels.ToList())
            {
                model.Dispose();
                InternalBankAccounts.Remove(model);
            }
            // Cleared because the selected account may be one just removed.
            SelectedBankAccount = null;
        }

        #endregion

        #region Save

        public void Save(ICollection<IBankAccount> sourceCollection, IDataModelService dbService)
        {
            // A new company always saves; an existing one saves only when this list's IsChanged is
            // set.
            if (!IsNew && !IsChanged)
            {
                return;
            }
            foreach (var bankAccount in BankAccounts)
            {
                // Captured before Save; for an account that was new, the model read afterwards is
                // added to the source collection.
                bool isNew = bankAccount.IsNew;
                bankAccount.Save(dbService.CreateService<IBanksDatabaseService>());
                if (isNew)
                {
                    sourceCollection.Add(bankAccount.BankAccount);
                }
            }

            // Deleted accounts that were never saved have no model in the source collection and
            // are skipped; the rest have their models removed.
            foreach (var item in InternalBankAccounts.Where(ba => ba.IsDeleted && !ba.IsNew))
            {
                sourceCollection.Remove(item.BankAccount);
            }
        }

        /// <summary>
        /// Creates a new <see cref="BankAccountBaseViewModel"/> for the given <see cref="IBankAccount"/>
        /// </summary>
        /// <param name="bankAccount">Model to use for the new view model</param>
        /// <returns> <see cref="BankAccountBaseViewModel"/> for the given <see cref="IBankAccount"/></returns>
        protected virtual BankAccountBaseViewModel CreateBankAccount(IBankAccount bankAccount)
        {
            // Override to supply a derived account view model; a null model stands for a new
            // account.
            return new BankAccountBaseViewModel(Container, bankAccount);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates this entity
        /// </summary>
        public List<ValidationResult> Validate()
        {
            // Each account's results are appended in list order, and soft-deleted accounts are not
            // validated.
            List<ValidationResult> results = new List<ValidationResult>();
            foreach (var item in BankAccounts)
            {
                if(!item.IsDeleted)
                {
                    results.AddRange(item.Validate());
                }
            }
            return results;
        }

        #endregion
    }
}
