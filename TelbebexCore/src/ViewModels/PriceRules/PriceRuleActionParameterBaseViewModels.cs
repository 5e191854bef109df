using System.Collections.Generic;
using Telbebex.Core.Validation;
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Helpers;

namespace Telbebex.Core.ViewModels.PriceRules
{
    /// <summary>
    /// Represents a base viewmodel for a numeric parameter.
    /// </summary>
    public class PriceRuleActionParameterValueViewModelBase : PriceRuleActionParameterBaseViewModel
    {
        /// <summary>
        /// Check if the object is of the correct type (decimal)
        /// </summary>
        /// <param name="value">The object to be checked</param>
        /// <returns>A <see cref="bool"/> indecating if the cast was successful</returns>
        public override bool TryParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }

            // Parsed with the current culture, so the accepted decimal separator depends on the
            // user's settings.
            return decimal.TryParse(value.ToString(), out decimal _);
        }
    }
    
    /// <summary>
    /// Represents a base viewmodel for a general string parameter.
    /// </summary>
    public class PriceRuleActionParameterStringViewModelBase : PriceRuleActionParameterBaseViewModel
    {
        /// <summary>
        /// Check if the object is of the correct type (string)
        /// </summary>
        /// <param name="value">The object to be checked</param>
        /// <returns>A <see cref="bool"/> indecating if the cast was successful</returns>
        public override bool TryParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }
            // Any non-null value is accepted; empty text is already rejected by ValidateValue in
            // the base class.
            return true;
        }
    }
    
    /// <summary>
    /// Represents a base viewmodel for a email adress parameter.
    /// </summary>
    public class PriceRuleActionParameterEmailViewModelBase : PriceRuleActionParameterBaseViewModel
    {
        /// <summary>
        /// Check if the object can is eligable to be cast into a email adress (a string)
        /// </summary>
        /// <param name="value">The object to be checked</param>
        /// <returns>A <see cref="bool"/> indicating whether the object is not null</returns>
        public override bool TryParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overrides the value validation checker to check the emaile adress regex
        /// </summary>
        /// <returns>A <see cref="ValidationResult"/> structure in accordance to the validation</returns>
        public override ValidationResult ValidateValue()
        {
            ValidationResult result = base.ValidateValue();
            // The email check runs only after the base checks pass, so Value is known to be
            // non-null here.
            if (result.ErrorLevel == ErrorLevel.NoError && !ValidationHelper.IsEmail(Value.ToString()))
            {
                result = new ValidationResult(Common.ErrorLevel.Critical, Translator.GetString("strPriceRuleActionParameterNotValidEmail"));
            }
            return result;
        }
    }
    
    /// <summary>
    /// Represents a base viewmodel for a list of options parameter.
    /// </summary>
    public class PriceRuleActionParameterListViewModelBase : PriceRuleActionParameterBaseViewModel
    {
        /// <summary>
        /// Created lazily by Items; InitItems sets it to null so that Items starts a new
        /// dictionary.
        /// </summary>
        private Dictionary<string, string> dicItems;

        /// <summary>
        /// Gets a collection of the items that can be selected and their values.
        /// </summary>
        public Dictionary<string, string> Items
        {
            get
            {
                if (dicItems == null)
                {
                    dicItems = new Dictionary<string, string>();
                }
                return dicItems;
            }
        }

        /// <summary>
        /// Check if the object is of the correct type (string)
        /// </summary>
        /// <param name="value">The object to be checked</param>
        /// <returns>A <see cref="bool"/> indecating if the cast was successful</returns>
        public override bool TryParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Initializes the items.
        /// </summary>
        /// <param name="dict">A dictionary containing all items that will be visible to the user and their values.</param>
        public void InitItems(Dictionary<string, string> dict)
        {
            // Any earlier items are discarded, including the Yes/No options added by the condition
            // constructor.
            dicItems = null;
            foreach (KeyValuePair<string, string> item in dict)
            {
                // Add throws on a duplicate key, but keys from a source dictionary are already
                // unique.
                Items.Add(item.Key, item.Value);
            }
        }
    }
    
    /// <summary>
    /// Represents a base viewmodel for a condition(yes or no) parameter.
    /// </summary>
    public class PriceRuleActionParameterConditionViewModelBase : PriceRuleActionParameterListViewModelBase
    {
        /// <summary>
        /// Initializes the Yes/No options
        /// </summary>
        public PriceRuleActionParameterConditionViewModelBase() : base()
        {
            // The stored values are the keys "true" and "false"; only the display text is
            // translated.
            Items.Add("true", Translator.GetString("strYes"));
            Items.Add("false", Translator.GetString("strNo"));
        }
    }

    /// <summary>
    /// Represents a base viewmodel for a file path parameter.
    /// </summary>
    public class PriceRuleActionParameterFileViewModelBase : PriceRuleActionParameterStringViewModelBase
    {
    }
    
    /// <summary>
    /// Represents a base viewmodel for a multistring parameter.
    /// </summary>
    public class PriceRuleActionParameterMultistringViewModelBase : PriceRuleActionParameterStringViewModelBase
    {
    }
}
