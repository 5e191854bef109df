using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Infrastructure;
using Telbebex.Core.Validation;
using Unity;

namespace Telbebex.Core.Common.BasicTypes
{
    /// <summary>
    /// Represents a basic type view model.
    /// </summary>
    /// <typeparam name="BasicType">The desired basic type</typeparam>
    public abstract class BasicTypeViewModel<BasicType> : BasicTypeBaseViewModel
    {
        /// <summary>
        /// Parses a string value.
        /// </summary>
        public abstract BasicType ParseValue(string value);

        /// <summary>
        /// Tries to parse an object value.
        /// </summary>
        public abstract bool TryParseValue(object value, out BasicType result);
        
        #region Public properties

        /// <summary>
        /// Gets the value of the basic type.
        /// </summary>
        public override object Value
        {
            get
            {
                return this.basicTypeValue;
            }

            set
            {
                // Value is typed object, so == here compares references. A freshly boxed value
                // equal to the stored one is still treated as a change and raises Value.
                if (value == this.basicTypeValue)
                {
                    return;
                }

                this.basicTypeValue = value;
                OnPropertyChanged("Value", true);
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public override string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Gets the default value for this property.
        /// </summary>
        public override object DefaultValue
        {
            get { return default(BasicType); }
        }
        #endregion

        /// <summary>
        /// Initializes the view model with the specified attribute.
        /// </summary>
        /// <param name="container">An <see cref="IUnityContainer"/> object</param>
        /// <param name="value">The attribute value</param>
        /// <param name="attributeName">The name of the attribute</param>
        /// <param name="values">A collection of suggested values</param>
        public override void Init(IUnityContainer container, string value, string attributeName, IEnumerable<string> values)
        {
            // The value and name are set first, so a parse failure in Init stops before the
            // suggested values are touched.
            this.Init(container, value, attributeName);

            // A null list leaves Values as it was. A single unparsable entry throws and no list is
            // assigned.
            if (values != null)
            {
                // Each suggestion is parsed eagerly with ParseValue, so Values holds typed values,
                // not strings.
                this.Values = new List<BasicType>(values.Select(v => this.ParseValue(v)));
            }
        }

        /// <summary>
        /// Initializes the view model with the specified attribute.
        /// </summary>
        /// <param name="container">An <see cref="IUnityContainer"/> object</param>
        /// <param name="value">The attribute value</param>
        /// <param name="attributeName">The name of the attribute</param>
        public override void Init(IUnityContainer container, string value, string attributeName)
        {
            // The field is written directly and raises no Value notification during
            // initialisation. Exceptions from ParseValue pass to the caller.
            this.Container = container;
            this.basicTypeValue = this.ParseValue(value);
            this.name = attributeName;
        }

        /// <summary>
        /// Validates the value of the basic type.
        /// </summary>
        public override ValidationResult ValidateValue()
        {
            BasicType result;
            // Value must already hold the typed value. A string such as "12" fails the is-check
            // before TryParseValue runs, and a null Value never satisfies is.
            if (!(this.Value is BasicType) || !TryParseValue(this.Value, out result))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strInvalidValue"), null, null);
            }

            return ValidationResult.NoError;
        }

        private object basicTypeValue;
        private string name;
    }
}
