/*
 * Describes a node of a parsed expression that can render itself back to text and can be evaluated
 * against a context supplying variables and functions.
 */
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
    public interface IExpression
    {
        OperatorType ExpressionType { get; }

        bool IsPartOfIfExpression { get; set; }

        string CreateExpression(IOperatorSymbols expressionSymbols);

        object GetValue(IExpressionContext expressionContext);

        /// <summary>
        /// Reports whether the identifier appears in this expression.
        /// </summary>
        bool FindVariable(string identifier);

        void AddExpression( IOperatorSymbols expressionSymbols, string identifier, string expressionSymbol, string additionalSymbol = "");

        /// <summary>
        /// Writes the evaluated argument values into the collection it is given instead of
        /// returning them.
        /// </summary>
        void GetParametersValue(IExpressionContext expressionContext, ICollection<object> parameters);

        void SetIsPartOfIfExpression(bool isPartOfIfExpression);
    }
}
