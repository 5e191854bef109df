/*
 * Represents a named function call whose single operand holds the argument list. The context
 * evaluates the call by name and can pull the argument values back through GetParametersValue.
 */
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal class FunctionExpression : BaseOneSideExpression
	{
		public string FunctionName { get; set; }

		public override string CreateExpression(IOperatorSymbols expressionSymbols)
		{
			return string.Format("{0}({1})", this.FunctionName, LeftSide.CreateExpression(expressionSymbols));
		}

		public override object GetValue(IExpressionContext expressionContext)
		{
			return expressionContext.EvaluateFunction(FunctionName, this);
		}

		/// <summary>
		/// Flattens a comma chain into separate arguments in left-to-right order; any other operand
		/// is one argument, so f(a) yields one value and f(a, b) two.
		/// </summary>
		public override void GetParametersValue(IExpressionContext expressionContext, ICollection<object> parameters)
		{
			if (LeftSide.ExpressionType == OperatorType.Comma)
			{
				LeftSide.GetParametersValue(expressionContext, parameters);
			}
			else
			{
				parameters.Add(LeftSide.GetValue(expressionContext));
			}
		}
	}
}
