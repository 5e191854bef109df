namespace Telbebex.Core.Interfaces.Helpers
{
    using System.Text.RegularExpressions;
    using Telbebex.Core.Common.ExpressionEvaluator;

    /// <summary>
    /// Price rules operator symbols.
    /// </summary>
    public interface IOperatorSymbols
    {
        /// <summary>
        /// Gets the tokenizer regex.
        /// </summary>
        /// <value>
        /// The tokenizer regex.
        /// </value>
        Regex TokenizerRegex
        {
            // The tokenizer splits a price-rule expression into operator symbols and operands. Its
            // patterns must stay in step with GetExpressionType, or symbols it yields will have no
            // matching OperatorType.
            get;
        }

        /// <summary>
        /// Gets the symbol of the simple expression.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The symbol associated with a operator type.</returns>
        string GetSimpleExpressionSymbol(OperatorType type);

        /// <summary>
        /// Gets the type of the expression meachnism by symbol.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        /// <returns>The type of the expression.</returns>
        OperatorType GetExpressionType(string symbol);

        /// <summary>
        /// Gets the symbol of the conditional expression.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The symbol associated with a if then else type.</returns>
        string GetIfThenElseSymbol(IfThenElseType type);
    }
}
