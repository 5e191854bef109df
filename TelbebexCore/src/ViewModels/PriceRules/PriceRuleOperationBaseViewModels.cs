namespace Telbebex.Core.ViewModels.PriceRules
{
    using Telbebex.Core.Common;
    using Telbebex.Core.Common.ExpressionEvaluator;
    using Telbebex.Core.Helpers;
    using Telbebex.Core.Infrastructure;
    using Telbebex.Core.Interfaces.Helpers;
    using Telbebex.Core.Validation;
    using Unity;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    #region Value operand operations

    /// <summary>
    /// Represents the base class for view models that display <see cref="PriceRuleOperation"/> with <see cref="OperatorType"/> operand.
    /// </summary>
    public class PriceRuleOperationValueViewModelBase : PriceRuleOperationBaseViewModel
    {
        #region Constructors
        public PriceRuleOperationValueViewModelBase() :
            base()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes relational operands for decimal values.
        /// </summary>
        /// <returns>A list of relational operands for decimal values.</returns>
        protected override ICollection<EnumElement<OperatorType>> InitPriceRuleOperands()
        {
            return new List<EnumElement<OperatorType>>()
            {
                new EnumElement<OperatorType>(OperatorType.Equal),
                new EnumElement<OperatorType>(OperatorType.NotEqual),
                new EnumElement<OperatorType>(OperatorType.Greater),
                new EnumElement<OperatorType>(OperatorType.GreaterAndEqual),
                new EnumElement<OperatorType>(OperatorType.Lower),
                new EnumElement<OperatorType>(OperatorType.LowerAndEqual),
            };
        }

        /// <summary>
        /// Tries to convert a value to decimal value.
        /// </summary>
        /// <param name="value">The value to be checked for conversion.</param>
        /// <returns>The value represented by the truth.</returns>
        public override bool TryParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }

            decimal val;
            // The parse uses the current culture, so "1,5" can pass or fail depending on the
            // machine's regional settings.
            return decimal.TryParse(value.ToString(), out val);
        }
        #endregion
    }
    #endregion

    #region String operations
    /// <summary>
    /// Represents the base class for view models that display <see cref="PriceRuleOperation"/> with <see cref="OperatorType"/> operand.
    /// </summary>
    public class PriceRuleOperationStringViewModelBase : PriceRuleOperationBaseViewModel
    {
        #region Constructors
        public PriceRuleOperationStringViewModelBase() :
            base()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes relational operands for string values.
        /// </summary>
        /// <returns>A list of relational operands for string values.</returns>
        protected override ICollection<EnumElement<OperatorType>> InitPriceRuleOperands()
        {
            return new List<EnumElement<OperatorType>>()
            {
                new EnumElement<OperatorType>(OperatorType.Equal),
                new EnumElement<OperatorType>(OperatorType.NotEqual),
                new EnumElement<OperatorType>(OperatorType.Greater),
                new EnumElement<OperatorType>(OperatorType.GreaterAndEqual),
                new EnumElement<OperatorType>(OperatorType.Lower),
                new EnumElement<OperatorType>(OperatorType.LowerAndEqual),
            };
        }

        /// <summary>
        /// Checks whether a value is present.
        /// </summary>
        /// <param name="value">The value to be checked for conversion.</param>
        /// <returns>The value represented by the truth.</returns>
        public override bool TryParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }

            // Any non-null value passes; ValidateValue has already rejected empty text before this
            // is called.
            return true;
        }
        #endregion
    }
    #endregion

    #region DateTime operations
    /// <summary>
    /// Represents the base class for view models that display <see cref="PriceRuleOperation"/> with <see cref="OperatorType"/> operand.
    /// </summary>
    public class PriceRuleOperationDateTimeViewModelBase : PriceRuleOperationBaseViewModel
    {
        #region Constructors
        public PriceRuleOperationDateTimeViewModelBase() :
            base()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets an object's value.
        /// </summary>
        public override object Value
        {
            get
            {
                return this.objValue;
            }

            set
            {
                // Reference equality is used, so a boxed DateTime equal to the stored one still
                // goes on to be parsed again.
                if (this.objValue == value)
                {
                    return;
                }

                DateTime dateTime;
                // Parsing is done through ToString; a null value, or text that does not parse, is
                // stored as it is, so ValidateValue reports it.

                // A parsed value is stored as a DateTime, which is what lets GetScriptByNeighbors
                // format it with the fixed culture.
                this.objValue = value == null || !DateTime.TryParse(value.ToString(), out dateTime) ? value : (object)dateTime;
                this.OnPropertyChanged("Value", true);
            }
        }
        #endregion

        /// <summary>
        /// Initializes relational operands for datetime values.
        /// </summary>
        /// <returns>A list of relational operands for datetime values.</returns>
        protected override ICollection<EnumElement<OperatorType>> InitPriceRuleOperands()
        {
            return new List<EnumElement<OperatorType>>()
            {
                new EnumElement<OperatorType>(OperatorType.Equal),
                new EnumElement<OperatorType>(OperatorType.NotEqual),
                new EnumElement<OperatorType>(OperatorType.Greater),
                new EnumElement<OperatorType>(OperatorType.GreaterAndEqual),
                new EnumElement<OperatorType>(OperatorType.Lower),
                new EnumElement<OperatorType>(OperatorType.LowerAndEqual),
            };
        }

        /// <summary>
        /// Tries to convert a value to date value.
        /// </summary>
        /// <param name="value">The value to be checked for conversion.</param>
        /// <returns>The value represented by the truth.</returns>
        public override bool TryParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }

            DateTime dateTime;
            return DateTime.TryParse(value.ToString(), out dateTime);
        }

        /// <summary>
        /// Creates a description of the object.
        /// </summary>
        /// <returns>A description of the object.</returns>
        public override string ToString()
        {
            string strCondition = string.Empty;

            DateTime dateTime;
            DateTime.TryParse(Convert.ToString(this.Value), out dateTime);
            // A fixed culture is used so the description looks the same on every machine, whatever
            // its regional settings.
            var date = this.Value == null ? string.Empty : dateTime.ToString(CultureInfo.CreateSpecificCulture("bg-BG"));

            // Without a container the operator symbols cannot be resolved, so the description is
            // empty.
            if (this.Container != null)
            {
                var operatorSymbols = this.Container.Resolve<IOperatorSymbols>();

                var strOperand = this.priceRuleOperand == null || this.priceRuleOperand.Element == OperatorType.None ?
                    string.Empty : operatorSymbols.GetSimpleExpressionSymbol(this.priceRuleOperand.Element);

                if (this.logicalOperand == null ||
                    !this.IsLogicalOperandEnabled)
                {
                    strCondition = string.Format("{0}{1}{2} ", this.Identifier, strOperand, date);
                }
                else
                {
                    var strLogicalOperand = operatorSymbols.GetSimpleExpressionSymbol(this.logicalOperand.Element);
                    strCondition = string.Format("{0}{1}{2} {3} ", this.Identifier, strOperand, date, strLogicalOperand);
                }
            }

            return strCondition;
        }
    }

    #endregion

    #region List operations
    /// <summary>
    /// Represents the base class for view models that display <see cref="PriceRuleOperation"/> with <see cref="OperatorType"/> operand.
    /// </summary>
    public class PriceRuleOperationListViewModelBase : PriceRuleOperationBaseViewModel
    {
        #region Private variables

        /// <summary>
        /// Contains a dictionary that holds the valid items, that can be passed to this type of operation.
        /// </summary>
        protected Dictionary<string, string> dicItems;
        #endregion

        #region Constructors
        public PriceRuleOperationListViewModelBase() :
            base()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a dictionary that holds the valid items, that can be passed to this type of operation.
        /// </summary>
        public Dictionary<string, string> Items
        {
            get
            {
                if (this.dicItems == null)
                {
                    this.dicItems = new Dictionary<string, string>();
                }

                return this.dicItems;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes relational operands for list values.
        /// </summary>
        /// <returns>A list of relational operands for list values.</returns>
        protected override ICollection<EnumElement<OperatorType>> InitPriceRuleOperands()
        {
            // List values only support equality and inequality; ordering comparisons would not
            // mean anything for fixed choices.
            return new List<EnumElement<OperatorType>>()
            {
                new EnumElement<OperatorType>(OperatorType.Equal),
                new EnumElement<OperatorType>(OperatorType.NotEqual),
            };
        }

        /// <summary>
        /// Checks whether a value is present.
        /// </summary>
        /// <param name="value">The value to be checked for conversion.</param>
        /// <returns>The value represented by the truth.</returns>
        public override bool TryParseValue(object value)
        {
            if (value == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initializes items.
        /// </summary>
        public void InitItems(Dictionary<string, string> dict)
        {
            // Clearing the field first makes the Items getter build a fresh dictionary, so the new
            // items replace the old ones instead of being added to them; a duplicate key in dict
            // cannot occur, since dict is itself a dictionary.
            this.dicItems = null;
            foreach (var item in dict)
            {
                this.Items.Add(item.Key, item.Value);
            }
        }
        #endregion
    }
    #endregion

    #region Condition operations
    public class PriceRuleOperationConditionViewModelBase :
        PriceRuleOperationListViewModelBase
    {
        #region Constructors
        public PriceRuleOperationConditionViewModelBase()
        {
            // The keys "true" and "false" are the values stored in the script; only the translated
            // texts are shown to the user.
            this.Items.Add("true", Translator.GetString("strYes"));
            this.Items.Add("false", Translator.GetString("strNo"));
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Represents the base class for view models that display <see cref="PriceRuleOperation"/>
    /// collections in the <see cref="PriceRuleScriptTabControl"/> object.
    /// </summary>
    public abstract class PriceRuleOperationBaseViewModel : BaseViewModel
    {
        #region Private variables
        /// <summary>
        /// An object that determines if the operation can be used for price rules.
        /// </summary>
        private PriceRuleOperationInitalizer initalizer;

        protected object objValue;

        /// <summary>
        /// Represents a collection of price rule operators.
        /// </summary>
        private ICollection<EnumElement<OperatorType>> listPriceRuleOperands;

        /// <summary>
        /// Represents all operators that are used for calculations.
        /// </summary>
        protected EnumElement<OperatorType> priceRuleOperand;

        /// <summary>
        /// Represents a collection of logical operators.
        /// </summary>
        private ICollection<EnumElement<OperatorType>> listLogicalOperands;

        /// <summary>
        /// Represents operators that are used for comparing logical variables.
        /// </summary>
        protected EnumElement<OperatorType> logicalOperand;

        /// <summary>
        /// Marks whether the operator is availbale for customization.
        /// </summary>
        private bool isLogicalOperandEnabled;

        /// <summary>
        /// Marks whether the operation is new or comes from the database.
        /// </summary>
        private bool isNew;

        /// <summary>
        /// Marks whether the operation has been deleted.
        /// </summary>
        private bool isDeleted;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceRuleOperationBaseViewModel"/> class.
        /// </summary>
        protected PriceRuleOperationBaseViewModel() :
            base()
        {
            // Every operation starts with AND/OR enabled; the list view model disables it on the
            // last visible operation.
            this.isLogicalOperandEnabled = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets an operation's identifier.
        /// </summary>
        public string Identifier
        {
            get
            {
                if (this.initalizer == null)
                {
                    return string.Empty;
                }

                return this.initalizer.Identifier;
            }
        }

        /// <summary>
        /// Gets an operation's display name.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.initalizer == null)
                {
                    return string.Empty;
                }

                return this.initalizer.Name;
            }
        }

        /// <summary>
        /// Gets or sets an object's value.
        /// </summary>
        public virtual object Value
        {
            get
            {
                return this.objValue;
            }

            set
            {
                if (this.objValue == value)
                {
                    return;
                }

                this.objValue = value;
                this.OnPropertyChanged("Value", true);
            }
        }

        /// <summary>
        /// Gets a collection of price rule operators.
        /// </summary>
        public ICollection<EnumElement<OperatorType>> PriceRuleOperands
        {
            get
            {
                if (this.listPriceRuleOperands == null)
                {
                    // The subclass's operator set is built on first access and then cached for the
                    // life of the operation.
                    this.listPriceRuleOperands = this.InitPriceRuleOperands();
                }

                return this.listPriceRuleOperands;
            }
        }

        /// <summary>
        /// Gets or sets all operators that are used for calculations.
        /// </summary>
        public EnumElement<OperatorType> PriceRuleOperand
        {
            get
            {
                return this.priceRuleOperand;
            }

            set
            {
                if (this.priceRuleOperand == value)
                {
                    return;
                }

                this.priceRuleOperand = value;
                this.OnPropertyChanged("PriceRuleOperand", true);
            }
        }

        /// <summary>
        /// Gets a collection of logical operators.
        /// </summary>
        public ICollection<EnumElement<OperatorType>> LogicalOperands
        {
            get
            {
                if (this.listLogicalOperands == null)
                {
                    this.listLogicalOperands = this.InitLogicalOperands();
                }

                return this.listLogicalOperands;
            }
        }

        /// <summary>
        /// Gets or sets operators that are used for comparing logical variables.
        /// </summary>
        public EnumElement<OperatorType> LogicalOperand
        {
            get
            {
                return this.logicalOperand;
            }

            set
            {
                if (this.logicalOperand == value)
                {
                    return;
                }

                this.logicalOperand = value;
                this.OnPropertyChanged("LogicalOperand", true);
            }
        }

        /// <summary>
        /// Gets or sets a flag which marks whether the operator is availbale for customization.
        /// </summary>
        public bool IsLogicalOperandEnabled
        {
            get
            {
                return this.isLogicalOperandEnabled;
            }

            set
            {
                if (this.isLogicalOperandEnabled == value)
                {
                    return;
                }

                this.isLogicalOperandEnabled = value;
                this.OnPropertyChanged("IsLogicalOperandEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a flag which marks whether the operation is new or comes from the database.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return this.isNew;
            }

            set
            {
                if (this.isNew == value)
                {
                    return;
                }

                this.isNew = value;
                this.OnPropertyChanged("IsNew", true);
            }
        }

        /// <summary>
        /// Gets or sets a flag which marks whether the operation is marked as deleted.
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
                this.OnPropertyChanged("IsDeleted", true);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes relational operands.
        /// </summary>
        /// <returns>A list of relational operands.</returns>
        protected abstract ICollection<EnumElement<OperatorType>> InitPriceRuleOperands();

        /// <summary>
        /// Tries to convert a value to the operation's value type.
        /// </summary>
        /// <param name="value">The value to be checked for conversion.</param>
        /// <returns>The value represented by the truth.</returns>
        public abstract bool TryParseValue(object value);

        /// <summary>
        /// Allows to initialize an operation with an initializer and initialize delegate.
        /// </summary>
        /// <param name="container">The container with registered types.</param>
        /// <param name="operationInitalizer">The operation initializer information.</param>
        public void Init(Unity.IUnityContainer container, PriceRuleOperationInitalizer operationInitalizer)
        {
            this.Container = container;
            this.initalizer = operationInitalizer;
            if (this.initalizer.InitAction != null)
            {
                // InitAction receives the fully set-up operation, so it can use Container and
                // Identifier, which are assigned just above.
                this.initalizer.InitAction(this);
            }
        }

        /// <summary>
        /// Validates the operation's value.
        /// </summary>
        /// <returns>A <see cref="ValidationResult"/> object with a relevant massage, if the operation is invalid.</returns>
        public ValidationResult ValidateValue()
        {
            // Empty text counts the same as no value, and is reported before the type-specific
            // parse is tried.
            if (this.Value == null || string.IsNullOrEmpty(this.Value.ToString()))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPriceRuleOperationNullValue"));
            }

            if (!this.TryParseValue(this.Value))
            {
                return new ValidationResult(ErrorLevel.Critical, Translator.GetString("strPriceRuleOperationInvalidValue"));
            }

            return ValidationResult.NoError;
        }

        /// <summary>
        /// Initializes logical operands.
        /// </summary>
        /// <returns>A list of logical operands.</returns>
        protected virtual ICollection<EnumElement<OperatorType>> InitLogicalOperands()
        {
            return new List<EnumElement<OperatorType>>()
            {
                new EnumElement<OperatorType>(OperatorType.And),
                new EnumElement<OperatorType>(OperatorType.Or),
            };
        }

        /// <summary>
        /// Creates a description of the object.
        /// </summary>
        /// <returns>A description of the object.</returns>
        public override string ToString()
        {
            string strCondition = string.Empty;

            if (this.Container != null)
            {
                var operatorSymbols = this.Container.Resolve<IOperatorSymbols>();

                var strOperand = this.priceRuleOperand == null || this.priceRuleOperand.Element == OperatorType.None ?
                    string.Empty : operatorSymbols.GetSimpleExpressionSymbol(this.priceRuleOperand.Element);

                if (this.logicalOperand == null ||
                    !this.IsLogicalOperandEnabled)
                {
                    strCondition = string.Format("{0}{1}{2} ", this.Identifier, strOperand, this.Value);
                }
                else
                {
                    var strLogicalOperand = operatorSymbols.GetSimpleExpressionSymbol(this.logicalOperand.Element);
                    strCondition = string.Format("{0}{1}{2} {3} ", this.Identifier, strOperand, this.Value, strLogicalOperand);
                }
            }

            return strCondition;
        }

        /// <summary>
        /// Creates a verbal description of the object.
        /// </summary>
        /// <param name="priceRulesHelper">A <see cref="IPriceRulesHelper"/> object.</param>
        /// <returns>A verbal description of the object.</returns>
        internal string Description(IPriceRulesHelper priceRulesHelper)
        {
            string strCondition = string.Empty;
            string strOperand = string.Empty;
            // This throws if no relational operand has been chosen; a missing description leaves
            // strOperand null, and it formats as empty text.
            priceRulesHelper.OperatorDescriptions.TryGetValue(this.priceRuleOperand.Element, out strOperand);

            // The last operation, or one with no AND/OR chosen, is described without a trailing
            // connector.
            if (this.logicalOperand == null ||
                !this.IsLogicalOperandEnabled)
            {
                strCondition = this.GetConditionDescription(strOperand);
            }
            else
            {
                string strLogicalOperand = string.Empty;
                priceRulesHelper.OperatorDescriptions.TryGetValue(this.logicalOperand.Element, out strLogicalOperand);
                strCondition = this.GetConditionDescription(strOperand, strLogicalOperand);
            }

            return strCondition;
        }

        /// <summary>
        /// Creates a verbal description of an object without logical operand only.
        /// </summary>
        /// <param name="strOperand">The verbal description of the <see cref="OperatorType.Value"/> operand.</param>
        /// <returns>A verbal description of the object without logical operand.</returns>
        protected internal virtual string GetConditionDescription(string strOperand)
        {
            return string.Format("{0} {1} '{2}'", this.Name, strOperand, this.Value);
        }

        /// <summary>
        /// Creates a verbal description of an object with logical operand.
        /// </summary>
        /// <param name="strOperand">The verbal description of the <see cref="OperatorType.Value"/> operand.</param>
        /// <param name="strLogicalOperand">The verbal description of the <see cref="OperatorType.And"/> or <see cref="OperatorType.Or"/> operand.</param>
        /// <returns>A verbal description of the object with logical operand.</returns>
        protected internal virtual string GetConditionDescription(string strOperand, string strLogicalOperand)
        {
            return string.Format("{0} {1} '{2}' {3}", this.Name, strOperand, this.Value, strLogicalOperand);
        }

        /// <summary>
        /// Creates the script for this operation.
        /// </summary>
        /// <param name="previous">The previous operation in the chain.</param>
        /// <param name="next">The next operation in the chain.</param>
        /// <param name="openedBrackets">The number of opened brackets, increased when this operation opens one.</param>
        /// <param name="closedBrackets">The number of closed brackets, increased when this operation closes one.</param>
        /// <returns>The script for this operation.</returns>
        protected internal virtual string GetScriptByNeighbors(
            PriceRuleOperationBaseViewModel previous,
            PriceRuleOperationBaseViewModel next,
            ref int openedBrackets,
                    ref int closedBrackets)
        {
            // With no container the operation has no symbols to work with and adds nothing to the
            // script.
            if (this.Container == null)
            {
                return string.Empty;
            }

            // This throws when Value is null, so the script should only be built after Validate
            // has passed.
            string valueAsString = this.Value.ToString();

            if (this is PriceRuleOperationDateTimeViewModelBase)
            {
                // Date values are written in a fixed culture so the script text does not depend on
                // the machine that saves it.
                valueAsString = (this.Value as DateTime?)?.ToString(CultureInfo.CreateSpecificCulture("bg-BG")) ??
                                this.Value.ToString();
            }

            var operatorSymbols = this.Container.Resolve<IOperatorSymbols>();
            var strOperand = this.priceRuleOperand == null || this.priceRuleOperand.Element == OperatorType.None ?
                string.Empty : operatorSymbols.GetSimpleExpressionSymbol(this.priceRuleOperand.Element);

            // The last operation in the chain ends the script, so it writes no connector and never
            // opens or closes a bracket.
            if (this.logicalOperand == null ||
                !this.IsLogicalOperandEnabled)
            {
                return string.Format("{0}{1}{2} ", this.Identifier, strOperand, valueAsString);
            }

            var strLogicalOperand = operatorSymbols.GetSimpleExpressionSymbol(this.logicalOperand.Element);

            // A bracket is opened where OR follows AND, where OR is the first connector, or where
            // this and the next operation are both dates, so the OR group or the date run is
            // grouped together. For example, A AND B OR C AND D gives "A AND (B OR C) AND D".
            if ((previous != null && previous.LogicalOperand?.Element == OperatorType.And && this.logicalOperand.Element == OperatorType.Or) ||
            (next != null && next is PriceRuleOperationDateTimeViewModelBase && this is PriceRuleOperationDateTimeViewModelBase) ||
            (previous == null && this.logicalOperand.Element == OperatorType.Or))
            {
                // The caller gets the counters back through ref, so it can compare opened and
                // closed brackets and balance the script at the end.
                openedBrackets++;
                return string.Format("({0}{1}{2} {3} ", this.Identifier, strOperand, valueAsString, strLogicalOperand);
            }
            else if ((previous != null && previous.LogicalOperand?.Element == OperatorType.Or && this.logicalOperand.Element == OperatorType.And) ||
            (previous is PriceRuleOperationDateTimeViewModelBase
            &&
            this is PriceRuleOperationDateTimeViewModelBase
            &&
            (next == null || !(next is PriceRuleOperationDateTimeViewModelBase))))
            {
                closedBrackets++;
                return string.Format("{0}{1}{2}) {3} ", this.Identifier, strOperand, valueAsString, strLogicalOperand);
            }

            // Anything in the middle of a group, or not in one at all, is written without
            // brackets.
            return string.Format("{0}{1}{2} {3} ", this.Identifier, strOperand, valueAsString, strLogicalOperand);
        }
        #endregion
    }
}
