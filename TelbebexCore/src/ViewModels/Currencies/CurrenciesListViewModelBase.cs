using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Services;
using Telbebex.Core.Validation;
using Telbebex.Prism.Commands;

namespace Telbebex.Core.ViewModels.Currencies
{
    /// <summary>
    /// Represents the base class for a view model for a page 
    /// that shows a list of <see cref="ICurrency"/> objects.
    /// </summary>
    public class CurrenciesListViewModelBase : BaseViewModel
    {
        /// <summary>
        /// Kept so the same service can be handed to each currency view model it creates.
        /// </summary>
        ICurrencyDatabaseService currencyService;

        private ObservableCollection<CurrencyViewModelBase> currencies = null;
        private CurrencyViewModelBase selectedCurrency = null;
        private CurrencyViewModelBase currency = null;
        private DelegateCommand<object> saveCommand;
        private DelegateCommand<object> saveCurrencyEditCommand;
        private bool editMode = false;
        private string textFilterString = string.Empty; 
        #region Constructors
        public CurrenciesListViewModelBase(ICurrencyDatabaseService currencyService)
        {
            this.currencyService = currencyService;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the shell user info message.
        /// </summary>
        /// <value>The user info message.</value>
        public List<ValidationResult> ShellUserInfoMessages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the user is filtering the currencies.
        /// </summary>
        public string TextFilterString
        {
            get
            {
                return textFilterString;
            }

            set
            {
                if (textFilterString != value)
                {
                    textFilterString = value;
                    OnPropertyChanged(nameof(TextFilterString));
                    // The base ApplyFilter does nothing; filtering depends on a derived class.
                    ApplyFilter();
                }
            }
        }

        /// <summary>
        /// Gets the number of currencies.
        /// </summary>
        public int CurrenciesCount
        {
            get
            {
                return GetCurrenciesCount();
            }
        }

        /// <summary>
        /// Gets or sets the selected currency.
        /// </summary>
        public CurrencyViewModelBase SelectedCurrency
        {
            get
            {
                return this.selectedCurrency;
            }

            set
            {
                if (this.selectedCurrency == value)
                {
                    return;
                }

                this.selectedCurrency = value;
                OnPropertyChanged(nameof(SelectedCurrency));
                this.RefreshCommands();
            }
        }

        /// <summary>
        /// Gets a list of the currencies.
        /// </summary>
        public Collection<CurrencyViewModelBase> Currencies
        {
            get
            {
                // Loaded on first read, then the filter is set up and the count raised once the
                // list holds data.
                if (this.currencies == null)
                {
                    this.currencies = new ObservableCollection<CurrencyViewModelBase>();
                    InitCurrencies(this.currencies);

                    SetupFilter();

                    // once all currencies are loaded, 
                    // notify the view to update its information (since the its cached in memory)
                    OnPropertyChanged(nameof(CurrenciesCount));
                }

                return this.currencies;
            }
        }

        /// <summary>
        /// Gets or sets the selected and edited currency.
        /// </summary>
        public CurrencyViewModelBase Currency
        {
            get
            {
                return this.currency;
            }

            set
            {
                if (this.currency == value)
                {
                    return;
                }

                this.currency = value;
                OnPropertyChanged(nameof(Currency));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the edit mode for the currencies list.
        /// </summary>
        public bool EditMode
        {
            get
            {
                return this.editMode;
            }

            set
            {
                if (value == this.editMode)
                {
                    return;
                }

                this.editMode = value;
                if (this.editMode)
                {
                    // Entering edit mode with no currency in the editor routes through
                    // EditCurrency, which sets EditMode again; the guard at the top makes that
                    // nested set a no-op.
                    if (this.Currency == null)
                    {
                        this.EditCurrency(null);
                    }

                    MoveCurrencyFocus("Description");
                }
                else
                {
                    // With nothing in the editor, leaving edit mode needs no confirmation.
                    if (Currency != null)
                    {
                        if (!EndEditingCurrencyWithValidation())
                        {
                            // A failed confirm or validation keeps the editor open; the properties
                            // are still raised so the view resyncs.
                            this.editMode = true;
                        }
                    }
                }

                OnPropertyChanged(nameof(EditMode));
                OnPropertyChanged(nameof(CurrenciesCount));
                RefreshCommands();
            }
        }

        public DelegateCommand<object> SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new DelegateCommand<object>(Save);
                }
                return saveCommand;
            }
        }

        public DelegateCommand<object> SaveSelectedCurrencyCommand
        {
            get
            {
                if (saveCurrencyEditCommand == null)
                {
                    saveCurrencyEditCommand = new DelegateCommand<object>(SaveSelectedCurrencyToDatabase);
                }
                return saveCurrencyEditCommand;
            }
        }

        #endregion

        /// <summary>
        /// Deletes the currently selected currency from the database, no confirmation required.
        /// </summary>
        /// <param name="o">Command parameter sent with the event.</param>
        public void DeleteFromDatabase(object o)
        {
            if (!CheckAndConfirmDelete())
            {
                return;
            }

            // The reference is kept so the deleted currency can still be committed after
            // DeleteCurrency changes the selection.
            var deletedCurrency = SelectedCurrency;
            this.DeleteCurrency(this.SelectedCurrency);
            // ApplyChanges deletes through the service only when the view model's IsDeleted is
            // set, which DeleteCurrency must do in a derived class.
            deletedCurrency.ApplyChanges();
            SaveToDatabase();
            IsChanged = false;
            RefreshCommands();
        }

        /// <summary>
        /// Adds a new currency.
        /// </summary>
        /// <param name="o">Command parameter sent with the event.</param>
        public void AddCurrency(object o)
        {
            if (!CanAddCurrency())
            {
                return;
            }

            // A null model makes a new currency view model; it is added to the list before
            // selection so it can be shown.
            Currency = CreateCurrencyViewModel(null, currencyService);
            RegisterObserver();
            this.Currencies.Add(Currency);
            SelectedCurrency = Currency;
            // If editing already, the setter would ignore true, so EditCurrency loads the new item
            // into the editor.
            if (EditMode)
            {
                EditCurrency(null);
            }
            else
            {
                EditMode = true;
            }

        }

        public bool CanAddCurrency()
        {
            if (SelectedCurrency == null || !EditMode)
            {
                return true;
            }

            if (!ValidateEditedCurrency())
            {
                return false;
            }

            // The open currency is saved before the new one is added; false is returned only when
            // validation fails.
            SaveSelectedCurrencyToDatabase();
            this.SelectedCurrency.EndEdit();
            OnPropertyChanged(nameof(CurrenciesCount));

            return true;
        }

        /// <summary>
        /// Edits the currently selected currency.
        /// </summary>
        /// <param name="o">Command parameter sent with the event.</param>
        public void EditCurrency(object o)
        {
           Currency = this.SelectedCurrency;
           RegisterObserver();
           EditMode = true;
        }

        public bool CanEditCurrency(object o)
        {
            return !EditMode && this.SelectedCurrency != null;
        }

        /// <summary>
        /// Deletes the currently selected currency after confirmation.
        /// </summary>
        /// <param name="o">Command parameter sent with the event.</param>
        public void Delete(object o)
        {
            if (!CheckAndConfirmDelete())
            {
                return;
            }

            DeleteCurrency(this.SelectedCurrency);
            IsChanged = true;
            RefreshCommands();
        }

        public bool CanDelete(object o)
        {
            return !EditMode && this.SelectedCurrency != null;
        }

        /// <summary>
        /// Save the currencies list.
        /// </summary>
        /// <param name="o">Command parameter sent with the event.</param>
        public void Save(object o)
        {
            if (IsChanged)
            {
                // Uses the field directly, so it assumes Currencies was read before; the list is
                // copied before applying changes.
                var changedCurrencies = currencies.Where(c => c.IsChanged).ToList();
                foreach (var currency in changedCurrencies)
                {
                    currency.ApplyChanges();
                }

                SaveToDatabase();
            }

            ClearUserNotifications();
            ExecuteClose(o);
            // Cleared after the close call, so close handlers still see the old value.
            IsChanged = false;
        }

        /// <summary>
        /// When overriden in derived simply saves the changes to database.
        /// </summary>
        protected virtual void SaveToDatabase()
        {
            currencyService.SaveChanges();
        }

        /// <summary>
        /// Closes the window or screen that contains the page.
        /// </summary>
        /// <param name="parameter">Window or screen instance.</param>
        protected virtual void ExecuteClose(object parameter)
        {
        }

        public void SaveSelectedCurrencyToDatabase(object o)
        {
            if (this.Currency == null || !ValidateEditedCurrency())
            {
                return;
            }

            SaveSelectedCurrencyToDatabase();
            // EndEdit runs on Currency while the save used SelectedCurrency; both are expected to
            // be the same item here.
            this.Currency.EndEdit();

            // Closing writes the field directly so the setter's confirm-and-validate path is not
            // run again.
            CloseEditMode();

            Currency = null;

            ClearUserNotifications();

            RefreshCommands();
            OnPropertyChanged(nameof(CurrenciesCount));
        }

        /// <summary>
        /// Saves only the currently edited currency to database.
        /// </summary>
        protected void SaveSelectedCurrencyToDatabase()
        {
            this.SelectedCurrency.ApplyChanges();
            this.SaveToDatabase();
        }

        /// <summary>
        /// When overriden in derived gets currencies from database and adds them to the currencies list.
        /// </summary>
        /// <param name="currenciesList">A list of currencies</param>
        protected virtual void InitCurrencies(ICollection<CurrencyViewModelBase> currenciesList)
        {
            // init currencies
            foreach (var cur in this.currencyService.GetAll())
            {
                currenciesList.Add(CreateCurrencyViewModel(cur, currencyService));
            }
        }

        /// <summary>
        /// Only the save-selected command is refreshed in the base.
        /// </summary>
        public virtual void RefreshCommands()
        {
            SaveSelectedCurrencyCommand.RaiseCanExecuteChanged();
        }

        protected virtual void ExecuteCloseCommand(object o)
        {
        }

        protected virtual void MoveCurrencyFocus(string propertyName)
        {
        }

        protected virtual bool CheckAndConfirmDelete()
        {
            return true;
        }

        /// <summary>
        /// Setups the fiter for the collection view.
        /// </summary>
        protected virtual void SetupFilter()
        {
        }

        protected virtual void RegisterObserver()
        {

        }

        /// <summary>
        /// Gets the number of currencies matching the filter criterias. 
        /// </summary>
        /// <returns>Number of currencies.</returns>
        protected virtual int GetCurrenciesCount()
        {
            return 0;
        }

        protected virtual void ApplyFilter()
        {
        }

        /// <summary>
        /// When overriden in derived removes the currency view model.
        /// </summary>
        /// <param name="cvm">Currency view model.</param>
        protected virtual void DeleteCurrency(CurrencyViewModelBase cvm)
        {
        }

        protected virtual CurrencyViewModelBase GetPreviousCurrency(CurrencyViewModelBase cvm)
        {
            return null;
        }

        /// <summary>
        /// When overriden in derived creates a view model for currency.
        /// </summary>
        /// <param name="c">Currency model.</param>
        /// <param name="currencyService">Currency service.</param>
        protected virtual CurrencyViewModelBase CreateCurrencyViewModel(ICurrency c, ICurrencyDatabaseService currencyService)
        {
            return new CurrencyViewModelBase(c, currencyService, Container);
        }

        /// <summary>
        /// Validation messages are refreshed only when the selected currency has unsaved changes.
        /// </summary>
        protected virtual void CurrencyPropertyChanged(object sender)
        {
            if (SelectedCurrency != null && SelectedCurrency.IsChanged)
            {
                ShellUserInfoMessages = this.SelectedCurrency.Validate();
                RefreshCommands();
            }
        }

        /// <summary>
        /// Checks any confirmation to pass and validation to succeed in order to stop editing the currency.
        /// If a check's result is <c>false</c> the process stops and <c>false</c> is returned.
        /// </summary>
        /// <returns><c>true</c> if method succceeded to the end, otherwise - <c>false</c>.</returns>
        private bool EndEditingCurrencyWithValidation()
        {
            if (!ConfirmAndValidateChanges())
            {
                return false;
            }

            EndEditingCurrencyWithoutValidation(false);

            return true;
        }

        /// <summary>
        /// Ends editing without currency validation.
        /// </summary>
        /// <param name="cancelEdit">If <c>true</c> make a reset of all editions made to currency.</param>
        public void EndEditingCurrencyWithoutValidation(bool cancelEdit)
        {
            // A newly added currency is dropped when editing ends; both branches delete it, and
            // the first only re-clears IsChanged.
            if (this.SelectedCurrency.IsNewlyAdded)
            {
                if (!IsChanged)
                {
                    DeleteCurrency(this.SelectedCurrency);
                    IsChanged = false;
                }
                else
                {
                    DeleteCurrency(this.SelectedCurrency);
                }
            }
            else
            {
                if (cancelEdit)
                {
                    this.SelectedCurrency.CancelEdit();
                    // Cleared after the revert because restoring values through the setters marks
                    // the item changed again.
                    this.SelectedCurrency.IsChanged = false;

                }
                this.SelectedCurrency.EndEdit();
            }

            Currency = null;

            ClearUserNotifications();
        }

        /// <summary>
        /// Checks any confirmation to pass or validation to succeed in order to change view to non-edit mode.
        /// Checks for confirmation and validation only if changes were made in currency edit mode.
        /// </summary>
        /// <returns><c>true</c> if no changes were made or all valitation results are valid,
        /// otherwise - <c>false</c>.</returns>
        protected virtual bool ConfirmAndValidateChanges()
        {
            // The base always lets editing end without asking.
            return true;
        }

        /// <summary>
        /// When overriden validates the selected and edited currency.
        /// </summary>
        /// <returns><c>true</c> if the currency settings are with valid values, otherwise, <c>false</c>.</returns>
        protected virtual bool ValidateEditedCurrency()
        {
            return true;
        }

        protected virtual void ClearUserNotifications()
        {
        }

        /// <summary>
        /// Toggles all the properties to their states when the editor is closed.
        /// </summary>
        public void CloseEditMode()
        {
            this.editMode = false;
            OnPropertyChanged(nameof(EditMode));
            MoveFocusAfterEndEdit();
        }

        protected virtual void MoveFocusAfterEndEdit()
        {
            return;
        }
    }
}
