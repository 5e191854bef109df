using System.Linq;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Core.Validation;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Unity;
using Telbebex.Core.Interfaces.Common;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents a model for the parameters of an action in PriceRule.
    /// </summary>
    public class PriceRuleActionBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// May be null, for example for a new rule; parameter view models are then created without
        /// an existing parameter entity.
        /// </summary>
        private IPriceRule priceRule;
        private PriceRuleActionInitalizer initalizer;
        private ICollection<PriceRuleActionParameterBaseViewModel> listParameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRuleActionBaseViewModel"/> class.
        /// </summary>
        /// <param name="container">The instance of the unity container</param>
        /// <param name="actionInitalizer">The initalizer of the action</param>
        /// <param name="priceRule">A reference to the price rule where the parameter belong to</param>
        public PriceRuleActionBaseViewModel(IUnityContainer container, PriceRuleActionInitalizer actionInitalizer, IPriceRule priceRule)
        {
            // The parameters are not built here; they are built from the initializer the first
            // time Parameters is read.
            Container = container;
            initalizer = actionInitalizer;
            this.priceRule = priceRule;
        }

        /// <summary>
        /// Gets the identifier of the action.
        /// </summary>
        public string Identifier { get => initalizer == null ? string.Empty : initalizer.Identifier; }

        /// <summary>
        /// Gets the script of the action.
        /// </summary>
        public string Script { get => initalizer == null ? string.Empty : initalizer.Script; }

        /// <summary>
        /// Gets the name of the action.
        /// </summary>
        public string Name { get => initalizer == null ? string.Empty : initalizer.Name; }

        /// <summary>
        /// Gets a collection of the parameters of the action.
        /// </summary>
        public ICollection<PriceRuleActionParameterBaseViewModel> Parameters
        {
            get
            {
                if (listParameters == null)
                {
                    // The parameter list is built once, on first access; Init replaces the
                    // initializer but does not rebuild this list.
                    InitActionParametersViewModel();
                }
                return listParameters;
            }
        }

        /// <summary>
        /// Initializes the group viewmodel.
        /// </summary>
        /// <param name="container">The instance of the unity container</param>
        /// <param name="actionInitalizer">The initalizer of the action</param>
        public void Init(IUnityContainer container, PriceRuleActionInitalizer actionInitalizer)
        {
            Container = container;
            initalizer = actionInitalizer;
        }

        /// <summary>
        /// Initializes the group of action parameter viewmodels.
        /// </summary>
        protected virtual void InitActionParametersViewModel()
        {
            listParameters = new List<PriceRuleActionParameterBaseViewModel>();
            // Throws when initalizer is null, even though Identifier, Script and Name allow a null
            // initializer.
            foreach (PriceRuleActionParameterInitalizer parameterInitalizer in initalizer.Parameters)
            {
                // The existing entity is matched on Identifier; when there is none, null is passed
                // and SaveChanges creates the entity later.
                listParameters.Add(
                    Container.Resolve<IPriceRuleActionParameterFactoryBase>()
                        .CreatePriceRuleActionParameterViewModel(
                            Container,
                            parameterInitalizer,
                            parameterInitalizer.InitAction,
                            priceRule == null ? null : priceRule.Parameters.FirstOrDefault(p => p.Identifier == parameterInitalizer.Identifier)
                        )
                );
            }
        }

        /// <summary>
        /// Runs validation on all action parameter viewmodels.
        /// </summary>
        /// <returns>A list of all validation results</returns>
        public List<ValidationResult> Validate()
        {
            List<ValidationResult> validationResults = new List<ValidationResult>();

            // validate parameters
            ValidationResult result;
            foreach (PriceRuleActionParameterBaseViewModel parameter in Parameters)
            {
                result = parameter.ValidateValue();
                // Only failing results are collected, so an empty list means every parameter is
                // valid.
                if (result.ErrorLevel != Telbebex.Core.Common.ErrorLevel.NoError)
                {
                    validationResults.Add(result);
                }
            }

            return validationResults;
        }

        /// <summary>
        /// Returns a string representation of the action.
        /// The result is used by the PriceRuleEvaluator class to produce a contextual representation of the action.
        /// </summary>
        /// <returns>A string that represents the current object</returns>
        public override string ToString()
        {
            string result = Script;
            // Function actions keep their script unchanged; for other actions only the parameter
            // named _sign is substituted into the script text.
            if (!initalizer.IsFunction)
            {
                foreach (PriceRuleActionParameterBaseViewModel parameter in Parameters)
                {
                    if (parameter.Identifier == "_sign")
                    {
                        // Replace swaps every occurrence of the identifier text; a null value is
                        // replaced with an empty string.
                        result = result.Replace(parameter.Identifier, (parameter.Value ?? string.Empty).ToString());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Saves the changes by creating / editing / deleting the parameter entities.
        /// </summary>
        /// <param name="priceRulesService">The service for manipulating priceRule information in the DB</param>
        /// <param name="priceRuleParameters">A collection of all price rule parameters for existing in the db parameters and
        /// the ones that should be deleted</param>
        public virtual void SaveChanges(
            IPriceRulesDatabaseServiceBase priceRulesService,
            ICollection<IPriceRuleParameter> priceRuleParameters)
        {
            // This is skipped unless the action is marked as changed; the list view model sets
            // that flag when the selection changes.
            if (!IsChanged)
            {
                return;
            }

            // remove deleted parameters
            foreach (IPriceRuleParameter priceRuleParameter in priceRuleParameters
                .Where(n => !Parameters.Any(p => p.Identifier == n.Identifier))
                .ToList())
            {
                priceRuleParameters.Remove(priceRuleParameter);
                priceRulesService.RemovePriceRuleParameters(priceRuleParameter);
            }

            // Reads through Parameters, so the list is built here if it was never read before.
            foreach (PriceRuleActionParameterBaseViewModel parameter in Parameters)
            {
                parameter.SaveChanges(priceRuleParameters);
            }

            IsChanged = false;
        }

        /// <summary>
        /// Sets the IsChanged flag.
        /// </summary>
        public virtual void SetIsChanged()
        {
            IsChanged = true;
            OnPropertyChanged(nameof(IsChanged));
        }

        /// <summary>
        /// The values fill the placeholders of DescriptionFormat in parameter order, so parameter
        /// {0} is the first parameter.
        /// </summary>
        internal string Description() => string.Format(initalizer.DescriptionFormat, Parameters.Select(p => p.Value).ToArray());
    }
}
