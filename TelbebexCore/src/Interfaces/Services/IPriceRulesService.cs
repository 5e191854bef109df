namespace Telbebex.Core.Interfaces.Services
{
    using System.Collections.Generic;
    using Telbebex.Core.Interfaces.Model;
    using Telbebex.Core.ViewModels.PriceRules;

    /// <summary>
    /// Price rules service.
    /// </summary>
    public interface IPriceRulesService
    {
        /// <summary>
        /// Gets the operation initalizers.
        /// </summary>
        /// <returns>List of operation initalizers.</returns>
        List<PriceRuleOperationInitalizer> GetOperationInitalizers();

        /// <summary>
        /// Gets the action initalizers.
        /// </summary>
        /// <returns>List of action initalizers.</returns>
        List<PriceRuleActionInitalizer> GetActionInitalizers();

        /// <summary>
        /// Creates the operation list from specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="listOperationInitalizers">The list operation initalizers.</param>
        /// <param name="isException">if set to <c>true</c> [is exception].</param>
        /// <returns>List of price rule operations.</returns>
        List<PriceRuleOperationBaseViewModel> CreateOperationList(
            string expression,
            List<PriceRuleOperationInitalizer> listOperationInitalizers,
            bool isException);

        /// <summary>
        /// Creates the action from the selected price rule.
        /// </summary>
        /// <param name="priceRule">The price rule.</param>
        /// <param name="listActionInitalizers">The list action initalizers.</param>
        /// <returns>PriceRuleAction which represents the action when price rule is toggled on.</returns>
        PriceRuleActionBaseViewModel CreateAction(IPriceRule priceRule, List<PriceRuleActionInitalizer> listActionInitalizers);
    }
}
