/*
 * Wraps one token of a formula and asks the operator symbol table what kind of token it is, so
 * that operators can be told apart from operands.
 */
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
    internal class ExpressionItem
    {
        private IOperatorSymbols expressionSymbols;

        public ExpressionItem(IOperatorSymbols expressionSymbols, string value)
        {
            this.expressionSymbols = expressionSymbols;
            Value = value;
        }

        public string Value { get; set; }

        public OperatorType ExpressionType
        {
            get
            {
                // Computed on every read, so changing Value also changes the type.
                return this.expressionSymbols.GetExpressionType(this.Value);
            }
        }

        public bool IsOperator
        {
            get
            {
                // Any token that the symbol table maps to None counts as an operand.
                return this.ExpressionType != OperatorType.None;
            }
        }
    }
}
