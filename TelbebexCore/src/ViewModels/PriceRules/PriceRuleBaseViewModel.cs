namespace Telbebex.Core.ViewModels.PriceRules
{
    using System.Collections.Generic;
    using System.Linq;
    using Common;
    using Core.Infrastructure;
    using Helpers;
    using Interfaces.DatabaseServices;
    using Interfaces.Helpers;
    using Interfaces.Model;
    using Unity;
    using Validation;

    /// <summary>
    /// Base class presenting a single price rule
    /// </summary>
    public class PriceRuleBaseViewModel : BaseViewModel
    {
        #region Private data members

        /// <summary>
        /// Null for a rule that has not been saved yet. IsNew depends on this, and SaveChanges
        /// replaces it with a freshly resolved instance on first save.
        /// </summary>
        private IPriceRule priceRule;
        private IPriceRulesHelper priceRulesHelper;

        private string strName;
        private string strScript;
        private string strDescription;
        private string strActionIdentifier;
        private bool bStatus;

        private bool isDeleted;
        private bool isEditing;

        private EditPriceRuleDataHelper currentPriceRule;

        private PriceRuleOperationsListBaseViewModel priceRuleOperationListViewModel;
        private PriceRuleOperationsListBaseViewModel priceRuleExceptionListViewModel;
        private PriceRuleActionListBaseViewModel priceRuleActionListViewModel;

        #endregion Private data members

        #region Ctors

        /// <summary>
        /// The container must be set before LoadData, because the lazily created list view models
        /// and SaveChanges resolve through it.
        /// </summary>
        public PriceRuleBaseViewModel(IUnityContainer container, IPriceRule priceRule, IPriceRulesHelper priceRulesHelper)
        {
            this.Container = container;

            this.priceRule = priceRule;
            this.priceRulesHelper = priceRulesHelper;

            // LoadData writes the backing fields directly, so construction raises no property
            // change notifications.
            this.LoadData();
        }

        #endregion Ctors

        #region Public properties

        /// <summary>
        /// Gets clr entity
        /// </summary>
        public IPriceRule PriceRule => this.priceRule;

        /// <summary>
        /// Gets the price rules helper
        /// </summary>
        public IPriceRulesHelper PriceRulesListHelper => this.priceRulesHelper;

        /// <summary>
        /// Gets or sets the name of the price rule
        /// </summary>
        public string Name
        {
            get
            {
                return this.strName;
            }

            set
            {
                if (this.strName == value)
                {
                    return;
                }

                this.strName = value;

                // Name, Script, Status and IsDeleted pass true as the second argument, while
                // Description and ActionIdentifier do not. Keep that split when adding or changing
                // properties.
                this.OnPropertyChanged(nameof(this.Name), true);
            }
        }

        /// <summary>
        /// Gets or sets the the PriceRuleBaseViewModel script
        /// </summary>
        public string Script
        {
            get
            {
                return this.strScript;
            }

            set
            {
                if (this.strScript == value)
                {
                    return;
                }

                this.strScript = value;

                this.OnPropertyChanged(nameof(this.Script), true);
            }
        }

        /// <summary>
        /// Gets or sets the description of the current PriceRuleBaseViewModel
        /// </summary>
        public string Description
        {
            get
            {
                return this.strDescription;
            }

            set
            {
                if (this.strDescription == value)
                {
                    return;
                }

                this.strDescription = value;

                this.OnPropertyChanged(nameof(this.Description));
            }
        }

        /// <summary>
        /// Gets or sets the action identifier
        /// </summary>
        public string ActionIdentifier
        {
            get
            {
                return this.strActionIdentifier;
            }

            set
            {
                if (this.strActionIdentifier == value)
                {
                    return;
                }

                this.strActionIdentifier = value;

                this.OnPropertyChanged(nameof(this.ActionIdentifier));
            }
        }

        /// <summary>
        /// Gets or sets if the PriceRuleBaseViewModel is turned on or off
        /// </summary>
        public bool Status
        {
            get
            {
                return this.bStatus;
            }

            set
            {
                if (this.bStatus == value)
                {
                    return;
                }

                this.bStatus = value;

                this.OnPropertyChanged(nameof(this.Status), true);
            }
        }

        /// <summary>
        /// Gets the corresponding creation/edit view model of the operations list
        /// </summary>
        public PriceRuleOperationsListBaseViewModel PriceRuleOperationListViewModel
        {
            get
            {
                // The list view models are created on first access through virtual factories, so a
                // derived class can supply its own lists.
                if (this.priceRuleOperationListViewModel == null)
                {
                    this.priceRuleOperationListViewModel = this.CreateOperationListBaseViewModel();
                }

                return this.priceRuleOperationListViewModel;
            }
        }

        /// <summary>
        /// Gets the corresponding creation/edit view model of the exceptions list
        /// </summary>
        public PriceRuleOperationsListBaseViewModel PriceRuleExceptionListViewModel
        {
            get
            {
                if (this.priceRuleExceptionListViewModel == null)
                {
                    this.priceRuleExceptionListViewModel = this.CreateExceptionListBaseViewModel();
                }

                return this.priceRuleExceptionListViewModel;
            }
        }

        /// <summary>
        /// Gets the corresponding view model of the selected action
        /// </summary>
        public PriceRuleActionListBaseViewModel PriceRuleActionListViewModel
        {
            get
            {
                if (this.priceRuleActionListViewModel == null)
                {
                    this.priceRuleActionListViewModel = this.CreateActionListBaseViewModel();
                }

                return this.priceRuleActionListViewModel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the price rule is new
        /// </summary>
        public bool IsNew => this.PriceRule == null;

        /// <summary>
        /// Gets or sets a value indicating whether the price rule has been already deleted from the view
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return this.isDeleted;
            }

            set
            {
                if (this.isDeleted == value)
                {
                    return;
                }

                this.isDeleted = value;

                this.OnPropertyChanged(nameof(this.IsDeleted), true);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the price rule is newly added
        /// </summary>
        public bool IsNewlyAdded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the price rule has been already opened for editing
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return this.isEditing;
            }

            set
            {
                // There is no equality check here, so setting true while already editing calls
                // Focus again.
                this.isEditing = value;

                // just started editing
                if (this.isEditing)
                {
                    this.Focus();
                }
            }
        }

        #endregion Public properties

        #region Private methods

        /// <summary>
        /// For a new rule (null model) every field keeps its default: null strings and Status
        /// false.
        /// </summary>
        private void LoadData()
        {
            if (this.priceRule == null)
            {
                return;
            }

            this.strName = this.priceRule.Name;
            this.bStatus = this.priceRule.Status;
            this.strScript = this.priceRule.Script;
            this.strDescription = this.priceRule.Description;
            this.strActionIdentifier = this.priceRule.ActionIdentifier;
        }

        /// <summary>
        /// Generate PriceRule script
        /// </summary>
        /// <returns>New generated script</returns>
        protected virtual string GenerateScript()
        {
            // Conditions and exceptions are generated separately, each with its own bracket
            // counters, so brackets never cross between the two parts.
            string scriptOperations = this.GenerateFormulaTextByPriceRuleVMCollection(this.PriceRuleOperationListViewModel.FilteredPriceRuleOperations);
            string exceptionOperations = this.GenerateFormulaTextByPriceRuleVMCollection(this.PriceRuleExceptionListViewModel.FilteredPriceRuleOperations);

            // With no action chosen, the action part of the script is empty.
            string action = this.PriceRuleActionListViewModel.ActionViewModel != null ?
                this.PriceRuleActionListViewModel.ActionViewModel.ToString() : string.Empty;

            // Example: conditions "A", no exceptions, action "X" gives "Ако (A) то X". With
            // exceptions "E" it gives "Ако (A и NOT(E)) то X".
            return string.IsNullOrEmpty(exceptionOperations) ?
                string.Format("Ако ({0}) то {1}", scriptOperations, action) :
                string.Format("Ако ({0} и NOT({1})) то {2}", scriptOperations, exceptionOperations, action);
        }

        /// <summary>
        /// Each PriceRuleOperationBaseViewModel generates its own expression,
        /// the whole script is generated by writing them one after another. Validations are done
        /// in order to add brackets to the script (or remove extra ones) s.t the script is getting properly evaluated
        /// </summary>
        /// <param name="elements">List of PriceRuleOperationBaseViewModel</param>
        /// <returns>Generated script</returns>
        private string GenerateFormulaTextByPriceRuleVMCollection(IEnumerable<PriceRuleOperationBaseViewModel> elements)
        {
            string scriptOperations = string.Empty;

            // The sequence is counted once, but each ElementAt call walks it again. It is read up
            // to three times per step.
            int countIterations = elements.Count();
            int openBrackets = 0;
            int closeBrackets = 0;

            /*
                for each element in elements
                  - if number of ( is smaller than number of ) from left add
                    - ( to scriptOperations
                  - if number of ( is greater than number of ) from right add
                    - ) to scriptOperations
             */
            for (int i = 0; i < countIterations; i++)
            {
                // The counters are passed by ref and shared across the loop, so each element sees
                // the running totals of every element before it. The first element gets no left
                // neighbour and the last gets no right one.
                scriptOperations += elements.ElementAt(i).GetScriptByNeighbors(
                    i == 0 ? null : elements.ElementAt(i - 1), // if i == 0, then we don't have a neighbour from left
                    i == countIterations - 1 ? null : elements.ElementAt(i + 1), // if i == countIterations - 1, then we don't have a neighbour from right
                    ref openBrackets,
                    ref closeBrackets);
            }

            // close the brackets that are still open
            if (openBrackets > closeBrackets)
            {
                scriptOperations += new string(')', openBrackets - closeBrackets);
            }

            return scriptOperations;
        }

        /// <summary>
        /// Generate PriceRules description based on selected operations and action
        /// </summary>
        /// <returns>Description</returns>
        protected virtual string GenerateDescription()
        {
            // Operations
            string operationsDescription = Translator.GetString("strPriceRuleDescOperationTitle") + System.Environment.NewLine;
            // Each condition becomes one line under the translated title, in list order.
            foreach (var element in this.PriceRuleOperationListViewModel.FilteredPriceRuleOperations)
            {
                operationsDescription += element.Description(this.priceRulesHelper) + System.Environment.NewLine;
            }

            // Exceptions
            string exceptionsDescription = string.Empty;
            // The exceptions section, title included, is left out entirely when there are no
            // exceptions.
            if (this.PriceRuleExceptionListViewModel.FilteredPriceRuleOperations.Count() > 0)
            {
                exceptionsDescription = Translator.GetString("strPriceRuleDescExceptionTitle") + System.Environment.NewLine;
                foreach (var element in this.PriceRuleExceptionListViewModel.FilteredPriceRuleOperations)
                {
                    exceptionsDescription += element.Description(this.priceRulesHelper) + System.Environment.NewLine;
                }
            }

            // Action
            string actionDescription = Translator.GetString("strPriceRuleDescActionTitle") + System.Environment.NewLine;
            actionDescription += this.PriceRuleActionListViewModel.ActionViewModel != null ?
                this.PriceRuleActionListViewModel.ActionViewModel.Description() : string.Empty;

            // Placeholder {0} is the line break, so each section is followed by a blank line.
            // Example: operations and action only gives "ops\n\naction\n".
            return string.IsNullOrEmpty(exceptionsDescription) ?
                string.Format("{1}{0}{2}{0}", System.Environment.NewLine, operationsDescription, actionDescription) :
                string.Format("{1}{0}{2}{0}{3}{0}", System.Environment.NewLine, operationsDescription, exceptionsDescription, actionDescription);
        }

        /// <summary>
        /// Create operations list view model
        /// </summary>
        /// <returns>New list view model</returns>
        protected virtual PriceRuleOperationsListBaseViewModel CreateOperationListBaseViewModel()
        {
            // For a new rule this passes a null model, so the lists start empty.
            return new PriceRuleOperationsListBaseViewModel(this.Container, this.priceRule, this.priceRulesHelper, isException: false);
        }

        /// <summary>
        /// Create exceptions list view model
        /// </summary>
        /// <returns>New list view model</returns>
        protected virtual PriceRuleOperationsListBaseViewModel CreateExceptionListBaseViewModel()
        {
            return new PriceRuleOperationsListBaseViewModel(this.Container, this.priceRule, this.priceRulesHelper, isException: true);
        }

        /// <summary>
        /// Create action list view model
        /// </summary>
        /// <returns>New list view model</returns>
        protected virtual PriceRuleActionListBaseViewModel CreateActionListBaseViewModel()
        {
            return new PriceRuleActionListBaseViewModel(this.Container, this.priceRule, this.priceRulesHelper);
        }

        /// <summary>
        /// Create cache data helper
        /// </summary>
        /// <returns>New data helper</returns>
        protected virtual EditPriceRuleDataHelper CreateEditPriceRuleDataHelper()
        {
            return new EditPriceRuleDataHelper();
        }

        #endregion Private methods

        #region Public methods

        public virtual void Focus()
        {
        }

        /// <summary>
        /// Validates if name, operations etc.) are set/added
        /// </summary>
        /// <returns>ValidationResult result</returns>
        public virtual List<ValidationResult> Validate()
        {
            List<ValidationResult> validationResults = new List<ValidationResult>();

            // Outside edit mode nothing is checked and an empty list is returned.
            if (this.IsEditing)
            {
                var validationResult = this.ValidateName();
                if (validationResult.ErrorLevel != ErrorLevel.NoError)
                {
                    validationResults.Add(validationResult);
                }

                // This only checks that at least one condition exists. Exceptions may be empty.
                validationResult = this.ValidateOperations();
                if (validationResult.ErrorLevel != ErrorLevel.NoError)
                {
                    validationResults.Add(validationResult);
                }

                validationResults.AddRange(this.PriceRuleOperationListViewModel.Validate());
                validationResults.AddRange(this.PriceRuleExceptionListViewModel.Validate());
                validationResults.AddRange(this.PriceRuleActionListViewModel.Validate());
            }

            return validationResults;
        }

        /// <summary>
        /// Validates if price rule has name
        /// </summary>
        /// <returns>ValidationResult result</returns>
        public virtual ValidationResult ValidateName()
        {
            if (string.IsNullOrEmpty(this.Name))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPriceRuleNameIsNull"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Validates if price rule has at least one operation added
        /// </summary>
        /// <returns>ValidationResult result</returns>
        public virtual ValidationResult ValidateOperations()
        {
            // Only the filtered conditions count, so a list holding only filtered-out entries
            // fails too.
            if (this.PriceRuleOperationListViewModel.FilteredPriceRuleOperations.Count() == 0)
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPriceRuleNoOperations"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Commits all the changes made in the UI and/or from the Data Base
        /// </summary>
        /// <param name="priceRulesService"> The database service</param>
        public virtual void SaveChanges(IPriceRulesDatabaseServiceBase priceRulesService)
        {
            // Unchanged or deleted rules are left untouched. Deletion is handled by the list view
            // model.
            if (!IsChanged || this.IsDeleted)
            {
                return;
            }

            // if new price rule, create corresponding object and save it directly (so for be eligible to be used subsequently)
            if (this.IsNew)
            {
                // After this assignment IsNew is false. The rule must be added before the action
                // is saved, because that step uses this.priceRule.Parameters.
                this.priceRule = this.Container.Resolve<IPriceRule>();
                priceRulesService.AddPriceRule(this.priceRule);
            }

            // if any operation/action is added, regenerate script and descriptions
            if (this.PriceRuleOperationListViewModel.IsChanged ||
                this.PriceRuleExceptionListViewModel.IsChanged ||
                this.PriceRuleActionListViewModel.IsChanged)
            {
                // The script and description are regenerated only when a list changed. Renaming or
                // toggling Status alone keeps the stored text.
                this.Script = this.GenerateScript();
                this.Description = this.GenerateDescription();
                // This requires a selected action initializer whenever any list changed, including
                // a change to conditions only.
                this.ActionIdentifier = this.PriceRuleActionListViewModel.SelectedActionInitalizer.Identifier;
            }

            // if action is changed, save action to database before any action involviung parameters are run
            if (this.PriceRuleActionListViewModel.IsChanged)
            {
                // The action lists are saved only after priceRule is non-null.
                this.PriceRuleActionListViewModel.SaveChanges(priceRulesService, this.priceRule.Parameters);
            }

            // The model is updated only here, after regeneration, so it always gets the newly
            // generated script and description.
            this.priceRule.Name = this.Name;
            this.priceRule.Status = this.Status;
            this.priceRule.Script = this.Script;
            this.priceRule.Description = this.Description;
            this.priceRule.ActionIdentifier = this.ActionIdentifier;

            // The flag is cleared last, so an exception above leaves the rule marked as changed.
            this.IsChanged = false;
        }

        /// <summary>
        /// Begin editing a price rule - remember current state of the editing properties
        /// </summary>
        public void BeginEdit()
        {
            // Setting IsEditing first triggers Focus before the snapshot is taken.
            this.IsEditing = true;

            // if newly added price rule, skip cacheing
            if (!this.IsNewlyAdded)
            {
                // One helper is reused across edits, and each BeginEdit overwrites the previous
                // snapshot.
                if (this.currentPriceRule == null)
                {
                    this.currentPriceRule = this.CreateEditPriceRuleDataHelper();
                }

                this.currentPriceRule.Remember(this);
            }
        }

        /// <summary>
        /// End editing price rule
        /// </summary>
        public void EndEdit()
        {
            this.IsEditing = false;
            // After the first completed edit, the rule is treated as existing by BeginEdit and
            // CancelEdit.
            this.IsNewlyAdded = false;
            this.IsChanged = false;
        }

        /// <summary>
        /// Cancel editing price rule - revert last saved properties values
        /// </summary>
        public void CancelEdit()
        {
            // skip cancel if newly added price rule
            if (!this.IsNewlyAdded)
            {
                // This restores the snapshot from the last BeginEdit, so BeginEdit must have run
                // first for a rule that is not newly added.
                this.currentPriceRule.ReloadData(this);
            }
        }

        #endregion Public methods
    }
}
