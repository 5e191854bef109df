using System.Collections.Generic;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Telbebex.Core.Common;
using Telbebex.Core.Interfaces.Model;
using Unity;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents a base viewmodel of the parameter of an action in PriceRule.
    /// </summary>
    public abstract class PriceRuleActionParameterBaseViewModel : BaseViewModel
    {
        private PriceRuleActionParameterInitalizer initalizer;
        private IPriceRuleParameter priceRuleParameter;
        private object objValue;

        /// <summary>
        /// Checks whether a value can be parsed to the correct type
        /// </summary>
        /// <param name="value">The value to be checked</param>
        /// <returns>A <see cref="bool"/> indicating whether the value has the correct type</returns>
        public abstract bool TryParseValue(object value);

        /// <summary>
        /// Gets a reference to the price rule parameter entity.
        /// </summary>
        public IPriceRuleParameter PriceRuleParameter { get => priceRuleParameter; }


        /// <summary>
        /// Gets the identifier of the parameter.
        /// </summary>
        public string Identifier { get => initalizer == null ? string.Empty : initalizer.Identifier; }

        /// <summary>
        /// Gets the name of the parameter
        /// </summary>
        public string Name { get => initalizer == null ? string.Empty : initalizer.Name; }

        /// <summary>
        /// Gets or sets the value of the parameter
        /// </summary>
        public virtual object Value
        {
            get => objValue;
            set
            {
                // Reference comparison: an equal value in a different boxed object still counts as
                // a change and raises the notification.
                if (objValue == value)
                {
                    return;
                }

                objValue = value;

                OnPropertyChanged(nameof(Value), true);
            }
        }

        /// <summary>
        /// Initializes the parameter viewmodel.
        /// </summary>
        /// <param name="container">The instance of the unity container</param>
        /// <param name="actionInitalizer">The initalizer of the action parameter</param>
        /// <param name="parameter">A reference to the price rule parameter entity</param>
        public void Init(IUnityContainer container, PriceRuleActionParameterInitalizer actionInitalizer, IPriceRuleParameter parameter)
        {
            Container = container;
            initalizer = actionInitalizer;
            priceRuleParameter = parameter;

            // InitAction runs before the stored value is loaded, so a value set by InitAction is
            // replaced when an entity exists.
            if (initalizer.InitAction != null)
            {
                initalizer.InitAction(this);
            }

            if (priceRuleParameter != null)
            {
                // The field is set directly so that loading a stored value does not raise a change
                // notification.
                objValue = priceRuleParameter.Value;
            }
        }

        /// <summary>
        /// Runs validation on the parameter.
        /// </summary>
        /// <returns>Information whether the parameter value is valid or not</returns>
        public virtual ValidationResult ValidateValue()
        {
            // Empty text counts as missing, and this check runs before the type check in
            // TryParseValue.
            if (Value == null || string.IsNullOrEmpty(Value.ToString()))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPriceRuleActionParameterNullValue"));
            }
            
            if (!TryParseValue(Value))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPriceRuleActionParameterInvalidValue"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Saves the changes by creating / editing / deleting the parameter entities.
        /// </summary>
        /// <param name="priceRuleParameters">A list of parameters that should be updated / deleted / created</param>
        public virtual void SaveChanges(ICollection<IPriceRuleParameter> priceRuleParameters)
        {
            if (!IsChanged)
            {
                return;
            }

            // A new entity is resolved from the container and added to the shared collection, so
            // the caller persists it together with the others.
            if (priceRuleParameter == null)
            {
                priceRuleParameter = Container.Resolve<IPriceRuleParameter>();
                priceRuleParameters.Add(priceRuleParameter);
            }

            priceRuleParameter.Identifier = Identifier;
            // Values are stored as text; null is stored as an empty string.
            priceRuleParameter.Value = Value != null ? Value.ToString() : string.Empty;

            IsChanged = false;
        }
    }
}
