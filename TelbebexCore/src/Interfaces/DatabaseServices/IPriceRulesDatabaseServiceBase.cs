namespace Telbebex.Core.Interfaces.DatabaseServices
{
    using Telbebex.Core.Interfaces.Model;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Price rule database service.
    /// </summary>
    public interface IPriceRulesDatabaseServiceBase : IDataModelService
    {
        /// <summary>
        /// Adds a new price rule to database context.
        /// </summary>
        /// <param name="priceRule">The price rule.</param>
        void AddPriceRule(IPriceRule priceRule);

        /// <summary>
        /// Deletes the price rule.
        /// </summary>
        /// <param name="priceRule">The price rule.</param>
        void DeletePriceRule(IPriceRule priceRule);

        /// <summary>
        /// Removes the selected price rule parameters.
        /// </summary>
        /// <param name="priceRuleParameter">The price rule parameters.</param>
        void RemovePriceRuleParameters(IPriceRuleParameter priceRuleParameter);

        /// <summary>
        /// Gets all price rules.
        /// </summary>
        /// <returns>List with price rules.</returns>
        IEnumerable<IPriceRule> GetPriceRules();

        /// <summary>
        /// Gets all price rules asynchronously.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// All price rules.
        /// </returns>
        Task<IEnumerable<IPriceRule>> GetPriceRulesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets price rule asynchronously.
        /// </summary>
        /// <param name="priceRule">The price rule.</param>
        /// <param name="cancellationToken">The cancelation token.</param>
        /// <returns>
        /// Single price rule.
        /// </returns>
        Task<IPriceRule> GetPriceRuleAsync(IPriceRule priceRule, CancellationToken? cancellationToken = null);

        /// <summary>
        /// Checks if price rule has operations.
        /// </summary>
        /// <param name="priceRule">The price rule.</param>
        /// <returns>
        /// True if price rule has operations, false otherwise.
        /// </returns>
        bool PriceRuleHasOperations(IPriceRule priceRule);

        /// <summary>
        /// Compares if two price rules are equal.
        /// </summary>
        /// <param name="firstPriceRule">The first price rule.</param>
        /// <param name="secondPriceRule">The second price rule.</param>
        /// <returns>
        /// True if price rules are equal, false otherwise.
        /// </returns>
        bool ArePriceRulesEqual(IPriceRule firstPriceRule, IPriceRule secondPriceRule);

        /// <summary>
        /// Gets the context price rule.
        /// </summary>
        /// <param name="priceRule">The price rule.</param>
        /// <returns>
        /// The price rule.
        /// </returns>
        IPriceRule GetContextPriceRule(IPriceRule priceRule);
    }
}
