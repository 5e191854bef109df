namespace Telbebex.Core.Interfaces.Helpers
{
    using System.Collections.Generic;
    using Telbebex.Core.Common.ExpressionEvaluator;
    using Telbebex.Core.ViewModels.PriceRules;

    /// <summary>
    /// Price Rules helper interface.
    /// </summary>
    public interface IPriceRulesHelper
    {
        /// <summary>
        /// Gets the operation initalizers.
        /// </summary>
        /// <value>
        /// The operation initalizers.
        /// </value>
        List<PriceRuleOperationInitalizer> OperationInitalizers
        {
            // The list is exposed mutable, so every caller shares and can change the same set of
            // initializers.
            get;
        }

        /// <summary>
        /// Gets the action initalizers.
        /// </summary>
        /// <value>
        /// The action initalizers.
        /// </value>
        List<PriceRuleActionInitalizer> ActionInitalizers
        {
            get;
        }

        /// <summary>
        /// Gets the operator descriptions.
        /// </summary>
        /// <value>
        /// The operator descriptions.
        /// </value>
        Dictionary<OperatorType, string> OperatorDescriptions
        {
            // This maps each OperatorType to display text. A type with no entry throws on indexer
            // lookup, so new operator types need an entry here.
            get;
        }
    }
}
