/*
 * Holds one parsed expression per formula statement and works on them as a whole: it renders every
 * statement back to text one per line, extends the first statement with new operands, and computes
 * a combined result. The methods that extend the tree work on index 0, so the list must hold at
 * least one statement, because First throws on an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	public class ExpressionTree : List<IExpression>
	{
		/// <summary>
		/// Makes the current first statement the left side of a new binary node of the given type,
		/// puts the given expression on the right, and stores that node back at index 0.
		/// </summary>
		private void AddToFirstExpression(IExpression expression, OperatorType expressionType)
		{
			IExpression expressionSource = this.First();
			var simpleExpression = SimpleExpressionCreator.Instance.Create(expressionType);
			simpleExpression.LeftSide = expressionSource;
			simpleExpression.RightSide = expression;
			this[0] = simpleExpression;
		}

		public string CreateExpression(IOperatorSymbols expressionSymbols)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < this.Count; i++)
			{
				result.Append(this[i].CreateExpression(expressionSymbols));
				if (i != Count - 1)
				{
					result.AppendLine();
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// A leaf first statement is wrapped into a binary node with the identifier on the right.
		/// Any other node appends the identifier itself, so the same call works whether the first
		/// statement is a bare value or a larger expression.
		/// </summary>
		public void AddToFirstExpression(IOperatorSymbols expressionSymbols, string identifier, string expressionSymbol, string additionalSymbol = "")
		{
			var currentExpression = this.First();
			if (currentExpression is ValueExpression)
			{
				var simpleExpression = SimpleExpressionCreator.Instance.Create(expressionSymbols.GetExpressionType(expressionSymbol));
				simpleExpression.LeftSide = currentExpression;
				simpleExpression.RightSide = new ValueExpression(OperatorType.None) { Value = identifier };
				this[0] = simpleExpression;
			}
			else
			{
				currentExpression.AddExpression(expressionSymbols, identifier, expressionSymbol, additionalSymbol);
			}
		}

		/// <summary>
		/// Builds percentFormulaSalaryIdentifier % (identifier * 1) and joins it to the first
		/// statement with expressionType. With first statement x and Plus, the rendered text is "x
		/// + S % (I * 1)". The helper brackets the Multiply child because Percent (8) binds tighter
		/// than Multiply (7).
		/// </summary>
		public void AddPercentExpression(string identifier, string percentFormulaSalaryIdentifier, OperatorType expressionType)
		{
			var rootExpression = SimpleExpressionCreator.Instance.Create(OperatorType.Percent);
			rootExpression.LeftSide = new ValueExpression(OperatorType.None) { Value = percentFormulaSalaryIdentifier };

			var childExpression = SimpleExpressionCreator.Instance.Create(OperatorType.Multiply);
			childExpression.LeftSide = new ValueExpression(OperatorType.None) { Value = identifier };
			childExpression.RightSide = new ValueExpression(OperatorType.None) { Value = "1" };
			rootExpression.RightSide = childExpression;

			AddToFirstExpression(rootExpression, expressionType);
		}

		/// <summary>
		/// Evaluates every statement, then returns the first boolean result if any statement
		/// produced one, as an if-statement does. Otherwise it sums the rest: nulls such as
		/// assignment results are skipped, decimals are added, and other values count only when
		/// their text parses as a decimal, so results 10, "3" and null give 13.
		/// </summary>
		public object CalculateValue(IExpressionContext expressionContext)
		{
			var values = this.Select(e => e.GetValue(expressionContext)).ToList();
			var conditionResult = values.FirstOrDefault(r => r is bool);
			if (conditionResult != null)
			{
				// This is If operator that return bool value.

				return conditionResult;
			}

			decimal result = 0;

			foreach (var v in values.Where(v => v != null))
			{
				if (v is decimal)
				{
					result += System.Convert.ToDecimal(v);
				}
				else
				{
					decimal partResult = 0;
					if (decimal.TryParse(v.ToString(), out partResult))
					{
						result += partResult;
					}
				}
			}

			return result;
		}
	}
}
