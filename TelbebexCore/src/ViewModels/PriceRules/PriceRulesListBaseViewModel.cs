namespace Telbebex.Core.ViewModels.PriceRules
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Common;
    using Common.ExpressionEvaluator;
    using Core.Infrastructure;
    using Helpers;
    using Interfaces.DatabaseServices;
    using Interfaces.Helpers;
    using Interfaces.Model;
    using Interfaces.Services;
    using Telbebex.Prism.Commands;
    using Unity;
    using Validation;

    /// <summary>
    /// Base class presenting a collection of price rules
    /// </summary>
    public class PriceRulesListBaseViewModel : BaseViewModel, IPriceRulesHelper
    {
        #region Private data

        private List<PriceRuleOperationInitalizer> listOperationInitalizers;
        private List<PriceRuleActionInitalizer> listActionInitalizers;

        private Dictionary<OperatorType, string> dictOperatorDescriptions;

        private ObservableCollection<PriceRuleBaseViewModel> priceRulesList;
        private string textFilterString;
        private PriceRuleBaseViewModel selectedPriceRule;
        private bool editMode;

        private DelegateCommand<object> saveSelectedPriceRuleCommand;
        private DelegateCommand<object> saveCommand;

        #endregion Private data

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRulesListBaseViewModel" /> class
        /// </summary>
        public PriceRulesListBaseViewModel(IUnityContainer container)
        {
            this.Container = container;
            // The database service is resolved once and shared by every save and delete in this
            // list.
            this.PriceRulesDbService = container.Resolve<IPriceRulesDatabaseServiceBase>();
        }

        #endregion Ctors

        #region Public properties

        /// <summary>
        /// Gets operations initalizers for creating different price rule operations
        /// </summary>
        public List<PriceRuleOperationInitalizer> OperationInitalizers
        {
            get
            {
                if (this.listOperationInitalizers == null)
                {
                    this.listOperationInitalizers = this.InitOperations();
                }

                return this.listOperationInitalizers;
            }
        }

        /// <summary>
        /// Gets actions initalizers for creating different price rule actions
        /// </summary>
        public List<PriceRuleActionInitalizer> ActionInitalizers
        {
            get
            {
                if (this.listActionInitalizers == null)
                {
                    this.listActionInitalizers = this.InitActions();
                }

                return this.listActionInitalizers;
            }
        }

        /// <summary>
        /// Gets Operator titles that will be available in the UI.
        /// Generating script i separate for each platform.
        /// Operators set are the same (for every platform, at least for the moment),
        /// but their titles should be different for each of them
        /// </summary>
        public Dictionary<OperatorType, string> OperatorDescriptions
        {
            get
            {
                if (this.dictOperatorDescriptions == null)
                {
                    this.dictOperatorDescriptions = this.InitOperatorDescriptions();
                }

                return this.dictOperatorDescriptions;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the selected price rule has been changed
        /// </summary>
        public bool SelectedPriceRuleIsChanged
        {
            get
            {
                return this.SelectedPriceRule != null && this.SelectedPriceRule.IsChanged;
            }
        }

        #endregion Public properties

        #region Protected properties

        /// <summary>
        /// Gets or sets the text used for filtering items
        /// </summary>
        public string TextFilterString
        {
            get
            {
                return this.textFilterString;
            }

            set
            {
                if (this.textFilterString != value)
                {
                    this.textFilterString = value;

                    this.OnPropertyChanged(nameof(this.TextFilterString));
                    this.ApplyFilter();
                }
            }
        }

        /// <summary>
        /// Gets or sets database service
        /// </summary>
        protected IPriceRulesDatabaseServiceBase PriceRulesDbService { get; private set; }

        #endregion Protected properties

        #region IPriceRuleListHelperViewModel

        /// <summary>
        /// Gets a list of price rules
        /// </summary>
        public virtual IList<PriceRuleBaseViewModel> PriceRules
        {
            get
            {
                if (this.priceRulesList == null)
                {
                    this.priceRulesList = new ObservableCollection<PriceRuleBaseViewModel>();
                    // Rules are loaded from the database on first access only. Later additions and
                    // deletions change this collection, not a reload.
                    this.InitPriceRules(this.priceRulesList);
                }

                return this.priceRulesList;
            }
        }

        /// <summary>
        /// Initialize price rules list
        /// </summary>
        protected virtual void InitPriceRules(ICollection<PriceRuleBaseViewModel> priceRules)
        {
            // Each database rule gets its own view model, with this list as its helper.
            foreach (var priceRule in this.PriceRulesDbService.GetPriceRules())
            {
                priceRules.Add(this.CreatePriceRuleViewModel(priceRule));
            }
        }

        /// <summary>
        /// Get filtered price rules list
        /// </summary>
        public virtual IEnumerable<PriceRuleBaseViewModel> FilteredPriceRules
        {
            // Deleted rules stay in PriceRules and are hidden only here, so they are still visited
            // by SaveChanges.
            get { return this.PriceRules.Where(c => this.FilterPriceRules(c)); }
        }

        /// <summary>
        /// Gets or sets selected price rule
        /// </summary>
        public PriceRuleBaseViewModel SelectedPriceRule
        {
            get
            {
                return this.selectedPriceRule;
            }

            set
            {
                // Reselecting the same rule does nothing and does not refresh commands.
                if (value == this.selectedPriceRule)
                {
                    return;
                }

                this.selectedPriceRule = value;
                this.OnPropertyChanged(nameof(this.SelectedPriceRule));

                this.RefreshCommandsCanExecute();
            }
        }

        /// <summary>
        /// Gets or sets selected price rule edit mode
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

                // The field is set before the start or end logic runs, so those paths already see
                // the new mode.
                this.editMode = value;

                if (this.SelectedPriceRule != null)
                {
                    // start editing
                    if (this.editMode)
                    {
                        // This calls BeginEdit on the rule and validates it immediately, so errors
                        // show as soon as editing starts.
                        this.StartEditingPriceRule();
                    }
                    else
                    {
                        // try to end editing price rule with validation and if not pass -> wait to as last action
                        if (!this.EndEditingPriceRuleWithValidation())
                        {
                            // If the user cancels or validation fails, edit mode is restored. The
                            // notification below still fires, so a bound control returns to the
                            // editing state.
                            this.editMode = true;
                        }
                    }
                }

                this.OnPropertyChanged(nameof(this.EditMode));
                this.RefreshCommandsCanExecute();
            }
        }

        /// <summary>
        /// Gets filtered price rules totla count
        /// </summary>
        public int CountPriceRules
        {
            get
            {
                return this.FilteredPriceRules.Count();
            }
        }

        /// <summary>
        /// Gets the save selected price rule command
        /// </summary>
        public DelegateCommand<object> SaveSelectedPriceRuleCommand
        {
            get
            {
                if (this.saveSelectedPriceRuleCommand == null)
                {
                    this.saveSelectedPriceRuleCommand = new DelegateCommand<object>(this.SaveSelectedPriceRule);
                }

                return this.saveSelectedPriceRuleCommand;
            }
        }

        /// <summary>
        /// Gets the save command
        /// </summary>
        public DelegateCommand<object> SaveCommand
        {
            get
            {
                if (this.saveCommand == null)
                {
                    this.saveCommand = new DelegateCommand<object>(this.SaveChanges);
                }

                return this.saveCommand;
            }
        }

        #endregion IPriceRuleListHelperViewModel

        #region Protected methods

        /// <summary>
        /// Determines if selected price rule can be deleted
        /// </summary>
        /// <returns>True or false</returns>
        protected virtual bool CanDeleteSelectedPriceRule(PriceRuleBaseViewModel priceRuleToBeDeleted)
        {
            return true;
        }

        /// <summary>
        /// Determines if selected price rule can be deleted, including check for edit mode
        /// </summary>
        /// <returns>True or false</returns>
        protected bool CanDeletePriceRule()
        {
            // Deletion is blocked while editing, so a rule with unsaved edits is never deleted
            // from this path.
            return this.SelectedPriceRule != null && !this.EditMode;
        }


        /// <summary>
        /// Provide UI interaction to get user validation
        /// </summary>
        /// <returns>The user clicked result</returns>
        protected virtual UserResult AskUserForConfirmation()
        {
            // By default every change is confirmed as Yes. A derived class may ask the user.
            return UserResult.Yes;
        }

        /// <summary>
        /// Show validation result notification (popup on UI) and return whether result is critical or not
        /// </summary>
        /// <param name="validationRes">List of validation results</param>
        /// <returns>True if result not critical, false otherwise</returns>
        protected virtual bool ShowValidationPrompt(List<ValidationResult> validationRes)
        {
            // By default only Critical results block. Warnings and info pass.
            return validationRes.All(vr => vr.ErrorLevel != ErrorLevel.Critical);
        }

        /// <summary>
        /// Clear all current notification popups in the UI
        /// </summary>
        protected virtual void ClearNotificationMessages()
        {
        }

        /// <summary>
        /// Validate selected price rule, save changes to db and end editing process if possible
        /// </summary>
        /// <param name="obj">Accompanied event args</param>
        private void SaveSelectedPriceRule(object obj)
        {
            // On a failed validation the rule stays in edit mode with its changes intact.
            if (this.SelectedPriceRule != null && this.ValidateEditedPriceRule())
            {
                // The rule is written to the database before EndEdit clears its IsChanged flag.
                this.SaveSelectedPriceRuleToDatabase();
                this.SelectedPriceRule.EndEdit();
                // This leaves edit mode without the EditMode setter, which would validate and save
                // a second time.
                this.EndEditMode();

                this.RefreshCommandsCanExecute();

                // notify the UI about list count property change due to saving edited price rule
                this.OnPropertyChanged(nameof(this.CountPriceRules));
                this.ClearNotificationMessages();
            }
        }

        /// <summary>
        /// Save the selected price rule changes and commit them to database
        /// </summary>
        private void SaveSelectedPriceRuleToDatabase()
        {
            this.SelectedPriceRule.SaveChanges(this.PriceRulesDbService);
            this.SaveToDatabase();
        }

        /// <summary>
        /// Delete selected price rule
        /// </summary>
        protected void DeleteSelectedPriceRule(PriceRuleBaseViewModel priceRuleToBeDeleted)
        {
            if (!this.CanDeleteSelectedPriceRule(priceRuleToBeDeleted))
            {
                return;
            }

            // The rule is marked deleted and a neighbour selected before the database delete and
            // save.
            this.DeletePriceRule(priceRuleToBeDeleted);

            this.PriceRulesDbService.DeletePriceRule(priceRuleToBeDeleted.PriceRule);

            this.SaveToDatabase();

            // after deleting price rule select the first price rule
            this.SelectedPriceRule = this.PriceRules
                .Where(p => !p.IsDeleted)
                .OrderBy(p => p.Name)
                .FirstOrDefault();

            // The list's own flag is cleared because the delete is already committed.
            this.IsChanged = false;
        }

        /// <summary>
        /// Add new price rule - create corresponding view model - select it and switch to edit mode
        /// </summary>
        protected void AddPriceRule()
        {
            if (!this.CanAddPriceRule())
            {
                return;
            }

            // A null model makes the view model IsNew until its first save.
            var newPriceRuleViewModel = this.CreatePriceRuleViewModel(null);
            newPriceRuleViewModel.IsNewlyAdded = true;

            this.PriceRules.Add(newPriceRuleViewModel);
            this.SelectedPriceRule = newPriceRuleViewModel;
            // Through the setter this calls BeginEdit and Validate on the new rule. BeginEdit
            // skips the snapshot because IsNewlyAdded is already true.
            this.EditMode = true;

            this.RefreshCommandsCanExecute();
        }

        /// <summary>
        /// Determines if a new price rule can be created
        /// </summary>
        protected bool CanAddPriceRule()
        {
            // if no selected price rule or selected price rule is not in edit mode, new price rule can be created
            if (this.SelectedPriceRule == null || !this.SelectedPriceRule.IsEditing)
            {
                // A rule that is selected but not being edited needs no save before adding.
                return true;
            }

            // if current selected price rule is being edited, validate the current changes
            // and if pass, save changes and end edit
            if (!this.ValidateEditedPriceRule())
            {
                return false;
            }

            // The edited rule is saved and ended here so the new rule can be added. EditMode
            // itself stays true for the new rule.
            this.SaveSelectedPriceRuleToDatabase();
            this.SelectedPriceRule.EndEdit();

            // notify the UI about list count property change due to saving edited price rule
            this.OnPropertyChanged(nameof(this.CountPriceRules));
            this.ClearNotificationMessages();

            return true;
        }

        /// <summary>
        /// Start editing price rule and execute logic specific to active platform
        /// </summary>
        protected virtual void StartEditingPriceRule()
        {
            this.SelectedPriceRule.BeginEdit();
            // This validates the list, which validates only the selected rule.
            this.Validate();
        }

        /// <summary>
        /// Validate and end editing selected price rule
        /// </summary>
        /// <returns>True or false if succesfull</returns>
        private bool EndEditingPriceRuleWithValidation()
        {
            if (!this.ConfirmAndValidateChanges())
            {
                return false;
            }

            // false means keep the current values, since they were either saved or already
            // reverted in ConfirmAndValidateChanges.
            this.EndEditingPriceRuleWithoutValidation(false);

            return true;
        }

        /// <summary>
        /// Set IsDelete flag to the selected price rule and refresh filtered price rules list
        /// </summary>
        private void DeletePriceRule(PriceRuleBaseViewModel priceRuleToBeDeleted)
        {
            // The previous rule is found before IsDeleted is set, because a deleted rule drops out
            // of FilteredPriceRules.
            var prev = this.FilteredPriceRules.ToList().GetPrevious(this.SelectedPriceRule);

            priceRuleToBeDeleted.IsDeleted = true;

            // Deleting the first visible rule may leave prev null, depending on GetPrevious.
            this.SelectedPriceRule = prev;

            this.RefreshPriceRules();
        }

        /// <summary>
        /// Get user confirmation of changes in case the selected pricerule has been changed and validate and save changes
        /// </summary>
        /// <returns>True or false if succesfull</returns>
        private bool ConfirmAndValidateChanges()
        {
            // An unchanged rule needs no prompt, save or revert.
            if (!this.SelectedPriceRuleIsChanged)
            {
                return true;
            }

            var res = this.AskUserForConfirmation();

            if (res == UserResult.Cancel)
            {
                return false;
            }

            // if user doesnt want to save any type of changes
            if (res == UserResult.No)
            {
                // Choosing No reverts to the snapshot and clears the flag, so leaving edit mode
                // keeps nothing.
                this.SelectedPriceRule.CancelEdit();
                this.SelectedPriceRule.IsChanged = false;

                return true;
            }

            if (this.ValidateEditedPriceRule())
            {
                // Yes saves immediately. A failed validation returns false and keeps the rule in
                // edit mode.
                this.SaveSelectedPriceRuleToDatabase();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Validate selected price rule and show notification for validation results if any
        /// </summary>
        /// <returns>Whether validation result have any critical errors or warnings and user choose to perform action anyway or there are just info notifications</returns>
        private bool ValidateEditedPriceRule()
        {
            var validationRes = this.Validate();

            // The prompt is shown only when some result is not NoError. All-clean results pass
            // without UI.
            if (validationRes.Any(vr => vr.ErrorLevel != ErrorLevel.NoError) && !this.ShowValidationPrompt(validationRes))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Filter price rules collection
        /// </summary>
        protected bool FilterPriceRules(object item)
        {
            // The item is expected to be a PriceRuleBaseViewModel, because its IsDeleted is read
            // without a null check.
            var priceRule = item as PriceRuleBaseViewModel;
            if (priceRule.IsDeleted)
            {
                return false;
            }

            // Rules with no name always pass, so a newly added unnamed rule stays visible under
            // any filter.
            if (string.IsNullOrEmpty(this.TextFilterString) || string.IsNullOrEmpty(priceRule.Name))
            {
                return true;
            }

            // This is a case-insensitive substring match. For example, "week" matches "Weekend
            // rate".
            if (priceRule.Name.IndexOf(this.TextFilterString, System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Apply filter on price rules collection
        /// </summary>
        private void ApplyFilter()
        {
            // set selected price rule to null
            // in order to avoid saving it in case the selected price rule
            // does not exists any more (fotr example it is filtered out)
            this.SelectedPriceRule = null;

            this.RefreshPriceRules();
        }

        /// <summary>
        /// Refresh price rules collection
        /// </summary>
        protected virtual void RefreshPriceRules()
        {
            // PriceRules is a property over a lazily loaded collection. Raising this makes
            // bindings re-read FilteredPriceRules.
            this.OnPropertyChanged(nameof(this.PriceRules));
            this.RefreshCommandsCanExecute();

            // notify the UI that count of the list has changed, so it could update Price Rules(x) label
            this.OnPropertyChanged(nameof(this.CountPriceRules));
        }

        /// <summary>
        /// Save command callback
        /// </summary>
        /// <param name="obj">Command parameter</param>
        protected virtual void SaveChanges(object obj)
        {
            // The close runs whether or not anything was saved.
            if (this.IsChanged)
            {
                this.SaveChanges();
            }

            this.ExecuteClose(obj);
        }

        /// <summary>
        /// Save changes to database before closing the User Interface (or something like this)
        /// </summary>
        protected virtual void SaveChanges()
        {
            foreach (var priceRule in this.PriceRules)
            {
                // A rule that is deleted but never saved is not sent to the database. It reaches
                // the else branch, where its own SaveChanges returns early because it is deleted.
                if (priceRule.IsDeleted && !priceRule.IsNew)
                {
                    this.PriceRulesDbService.DeletePriceRule(priceRule.PriceRule);
                }
                else
                {
                    priceRule.SaveChanges(this.PriceRulesDbService);
                }

                // The flag is cleared per rule before the single commit below, so a failing commit
                // leaves the rules unmarked.
                priceRule.IsChanged = false;
            }

            this.SaveToDatabase();
        }

        /// <summary>
        /// Save changes to database
        /// </summary>
        protected virtual void SaveToDatabase()
        {
            // Every path that commits goes through here, one save per user action.
            this.PriceRulesDbService.SaveChanges();
        }

        /// <summary>
        /// Execute close price rule view model
        /// </summary>
        /// <param name="parameter">Method parameter</param>
        protected virtual void ExecuteClose(object parameter)
        {
        }

        /// <summary>
        /// Init available operations - by default from DLL
        /// </summary>
        protected virtual List<PriceRuleOperationInitalizer> InitOperations()
        {
            // The list is built on first use of OperationInitalizers and cached afterwards.
            return this.Container.Resolve<IPriceRulesService>().GetOperationInitalizers();
        }

        /// <summary>
        /// Init available actions - by default from DLL
        /// </summary>
        protected virtual List<PriceRuleActionInitalizer> InitActions()
        {
            return this.Container.Resolve<IPriceRulesService>().GetActionInitalizers();
        }

        /// <summary>
        /// Init operators descriptions - by default hardcoded
        /// </summary>
        protected virtual Dictionary<OperatorType, string> InitOperatorDescriptions()
        {
            // Every operator type that the UI offers needs an entry here, or a lookup by that type
            // fails.
            return new Dictionary<OperatorType, string>()
            {
                { OperatorType.None, Translator.GetString("strOperatorTypeNoneDescription") },
                { OperatorType.Greater, Translator.GetString("strOperatorTypeGreaterDescription") },
                { OperatorType.GreaterAndEqual, Translator.GetString("strOperatorTypeGreaterAndEqualDescription") },
                { OperatorType.Equal, Translator.GetString("strOperatorTypeEqualDescription") },
                { OperatorType.Lower, Translator.GetString("strOperatorTypeLowerDescription") },
                { OperatorType.LowerAndEqual, Translator.GetString("strOperatorTypeLowerAndEqualDescription") },
                { OperatorType.NotEqual, Translator.GetString("strOperatorTypeNotEqualDescription") },
                { OperatorType.And, Translator.GetString("strOperatorTypeAndDescription") },
                { OperatorType.Or, Translator.GetString("strOperatorTypeOrDescription") },
                { OperatorType.Not, Translator.GetString("strOperatorTypeNotDescription") },
            };
        }

        /// <summary>
        /// Creates price rule view model
        /// </summary>
        /// <param name="priceRule">Price rule model</param>
        /// <returns>Price rule presentation view model class</returns>
        protected virtual PriceRuleBaseViewModel CreatePriceRuleViewModel(IPriceRule priceRule)
        {
            return new PriceRuleBaseViewModel(this.Container, priceRule, this);
        }

        /// <summary>
        /// End editing price rule - bound to Priority grid commands
        /// </summary>
        public void EndEditingPriceRuleWithoutValidation(bool cancelEdit)
        {
            // in case of newly added price rule
            // delete it - no point of editing/cancelling the edit
            if (this.SelectedPriceRule.IsNewlyAdded)
            {
                // A newly added rule has no saved state to revert to, so it is marked deleted
                // instead. cancelEdit is ignored.
                this.DeletePriceRule(this.SelectedPriceRule);
            }
            else
            {
                if (cancelEdit)
                {
                    this.SelectedPriceRule.CancelEdit();
                }

                this.SelectedPriceRule.EndEdit();
            }

            this.ClearNotificationMessages();
        }

        /// <summary>
        /// Gets out of edit mode and refresh the UI
        /// This method is exposed to be called from unit tests
        /// </summary>
        public void EndEditMode()
        {
            // get out of edit mode
            // actually change the private data member, because when set via public property
            // it will check for the selected price rule state
            // and enter the logic of calling EndEditPriceRule or CancelEditPriceRule, which is not desired here
            this.editMode = false;
            // Raised manually because the field is assigned directly, bypassing the setter.
            this.OnPropertyChanged(nameof(this.EditMode));
        }

        /// <summary>
        /// Checks whether the View Model is valid
        /// </summary>
        /// <returns>List of ValidationResult representing the result of validation</returns>
        public virtual List<ValidationResult> Validate()
        {
            List<ValidationResult> validationResults = new List<ValidationResult>();

            // validate selected price rule
            if (this.selectedPriceRule != null)
            {
                validationResults.AddRange(this.selectedPriceRule.Validate());
            }

            return validationResults;
        }

        /// <summary>
        /// Refresh the command's CanExecute method
        /// </summary>
        public virtual void RefreshCommandsCanExecute()
        {
        }

        #endregion Protected methods
    }
}
