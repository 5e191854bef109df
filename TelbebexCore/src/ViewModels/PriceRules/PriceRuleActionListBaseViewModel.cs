using System.Linq;
using System.Collections.Generic;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Interfaces.Helpers;
using Telbebex.Core.Validation;
using Telbebex.Core.Common;
using Unity;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents a list of actions for PriceRule.
    /// </summary>
    public class PriceRuleActionListBaseViewModel : BaseViewModel
    {
        private IPriceRule priceRule;
        private IPriceRulesHelper priceRulesHelper;
        private PriceRuleActionInitalizer selectedActionInitalizer;
        private PriceRuleActionBaseViewModel actionViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRuleActionListBaseViewModel"/> class.
        /// </summary>
        /// <param name="container">The instance of the unity container</param>
        /// <param name="priceRule">The price rule entity</param>
        /// <param name="priceRulesHelper">The helper class, which provides the initialization information</param>
        public PriceRuleActionListBaseViewModel(IUnityContainer container, IPriceRule priceRule, IPriceRulesHelper priceRulesHelper)
        {
            Container = container;
            this.priceRule = priceRule;
            this.priceRulesHelper = priceRulesHelper;
            // For an existing rule the action is found by its ActionIdentifier and becomes null
            // when no initializer matches; a new rule takes the first initializer, or null when
            // the list is empty.
            selectedActionInitalizer = this.priceRule != null ?
                ActionInitalizers.FirstOrDefault(ai => ai.Identifier == priceRule.ActionIdentifier) :
                ActionInitalizers.FirstOrDefault();
        }

        /// <summary>
        /// Gets a reference to the price rule entity to be edited in the viewmodel.
        /// </summary>
        public IPriceRule PriceRule { get => priceRule; }

        /// <summary>
        /// Gets a reference to the helper class that provides initialization information.
        /// </summary>
        public IPriceRulesHelper PriceRulesHelper { get => priceRulesHelper; }
        
        /// <summary>
        /// Gets a action view model confirming to the selected price rule action.
        /// </summary>
        public PriceRuleActionBaseViewModel ActionViewModel
        {
            get
            {
                // Built lazily; it is also rebuilt after the selection changes, because the setter
                // clears it.
                if (actionViewModel == null)
                {
                    // get precise action view model
                    InitActionViewModel();
                }

                return actionViewModel;
            }
        }

        /// <summary>
        /// Gets the list of initalizers for each action.
        /// </summary>
        public IList<PriceRuleActionInitalizer> ActionInitalizers { get => priceRulesHelper.ActionInitalizers; }

        /// <summary>
        /// Gets or sets the price rule action that is selected.
        /// </summary>
        public PriceRuleActionInitalizer SelectedActionInitalizer
        {
            get => selectedActionInitalizer;
            set
            {
                // Reference comparison; selecting the same initializer again does nothing and does
                // not mark anything as changed.
                if (selectedActionInitalizer == value)
                {
                    return;
                }

                // change selected action object
                selectedActionInitalizer = value;

                // init action by reseting action view model object
                actionViewModel = null;
                // The new action view model is created when the UI reads ActionViewModel after
                // this notification or on the next line, whichever comes first.
                OnPropertyChanged(nameof(ActionViewModel));

                // set IsChanged to force change even in state 
                // where prceRule.ActionIdentifier == viewModel.SelectedActionInitalizer.Identifier
                ActionViewModel.IsChanged = true;

                // Raised last, when the new action view model already exists and is marked as
                // changed.
                OnPropertyChanged(nameof(SelectedActionInitalizer), true);
            }
        }

        /// <summary>
        /// Initializes all parameters for action
        /// </summary>
        protected void InitActionViewModel()
        {
            actionViewModel = CreateActionViewModel(selectedActionInitalizer);
            // The OnInitAction hook runs after actionViewModel is set, so overrides can use it.
            OnInitAction();
        }

        /// <summary>
        /// Occurs when a action initalized.
        /// </summary>
        protected virtual void OnInitAction()
        {
        }

        /// <summary>
        /// Creates a new action view model.
        /// </summary>
        /// <param name="initalizer">The initalizer of the action</param>
        /// <returns>The action view model</returns>
        protected virtual PriceRuleActionBaseViewModel CreateActionViewModel(PriceRuleActionInitalizer initalizer)
            => new PriceRuleActionBaseViewModel(Container, initalizer, priceRule);

        /// <summary>
        /// Runs validation on the action view model.
        /// </summary>
        /// <returns>A list of all validation results for the action parameters view models</returns>
        public virtual List<ValidationResult> Validate()
        {
            List<ValidationResult> validationResults = new List<ValidationResult>();

            // Check if any action is selected
            ValidationResult validationHasAction = ValidateHasAction();
            if (validationHasAction.ErrorLevel != Telbebex.Core.Common.ErrorLevel.NoError)
            {
                validationResults.Add(validationHasAction);
            }

            // validate parameters for selected action
            if (ActionViewModel != null)
            {
                validationResults.AddRange(actionViewModel.Validate());
            }

            return validationResults;
        }
        
        /// <summary>
        /// Runs validation to check whether the PriceRule has action.
        /// </summary>
        /// <returns>A validation result for the action</returns>
        public virtual ValidationResult ValidateHasAction()
        {
            if (SelectedActionInitalizer == null)
            {
                // A missing action is critical, so the rule cannot be saved without one.
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPriceRuleNoActions"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Saves the changes by creating / editing / deleting the parameter entities.
        /// </summary>
        /// <param name="priceRulesService">The service for manipulating priceRule information in the DB</param>
        /// <param name="priceRuleParameters">A collection of all price rule parameters of the price rule</param>
        public virtual void SaveChanges(
            IPriceRulesDatabaseServiceBase priceRulesService,
            ICollection<IPriceRuleParameter> priceRuleParameters)
        {
            if (!IsChanged)
            {
                return;
            }

            // save action 
            if (actionViewModel != null)
            {
                actionViewModel.SaveChanges(priceRulesService, priceRuleParameters);
            }

            IsChanged = false;
        }
    }
}
