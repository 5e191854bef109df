/*
 * Logical negation node, written as not(...) around its operand and evaluated by the shared
 * one-operand path.
 */
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal class NotExpression : BaseOneSideExpression
	{
		public override string CreateExpression(IOperatorSymbols expressionSymbols)
		{
			return string.Format("not({0})", LeftSide.CreateExpression(expressionSymbols));
		}
	}
}
