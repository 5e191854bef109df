/*
 * Turns an And or Or node back into formula text: a leaf operand goes through the shared priority
 * helper, while every compound operand is put in parentheses regardless of its priority.
 */
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal class AndOrExpression : SimpleExpression
	{
		public override string CreateExpression(IOperatorSymbols expressionSymbols)
		{
			var leftSideText = (LeftSide is ValueExpression) ? CreateExpression(expressionSymbols, LeftSide) : string.Format("({0})", LeftSide.CreateExpression(expressionSymbols));
			var rightSideText = (RightSide is ValueExpression) ? CreateExpression(expressionSymbols, RightSide) : string.Format("({0})", RightSide.CreateExpression(expressionSymbols));
			return string.Format("{0} {1} {2}", leftSideText, expressionSymbols.GetSimpleExpressionSymbol(ExpressionType), rightSideText);
		}
	}
}
