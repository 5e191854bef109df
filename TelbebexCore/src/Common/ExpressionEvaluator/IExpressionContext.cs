/*
 * Supplies variable values and function results to expressions while they are evaluated.
 */
namespace Telbebex.Core.Common.ExpressionEvaluator
{
    public interface IExpressionContext
    {
        void AddVariable(string variableName, object value);

        object GetVariableValue(string variableName);

        /// <summary>
        /// Function arguments arrive as one expression, not as values already evaluated.
        /// </summary>
        object EvaluateFunction(string functionName, IExpression parameters);
    }
}
