/*
 * Inside an if-condition the equals sign compares; elsewhere it writes the right side's value
 * through a leaf on the left and returns null, which ExpressionTree skips when summing.
 */
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal class EqualExpression : SimpleExpression
	{
		public override object GetValue(IExpressionContext expressionContext)
		{
			if (IsPartOfIfExpression)
			{
				return base.GetValue(expressionContext);
			}

			var leftSideValue = LeftSide as ValueExpression;
			if (leftSideValue != null)
			{
				leftSideValue.SetValueToReferenceObject(expressionContext, RightSide.GetValue(expressionContext));
			}

			return null;
		}
	}
}
