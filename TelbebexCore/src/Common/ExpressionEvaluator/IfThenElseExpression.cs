/*
 * Models a conditional with a condition, a then branch and an optional else branch, which
 * RpnParser builds one keyword at a time. It renders back to keyword text, evaluates only the
 * chosen branch, and lets callers append identifiers to a branch by passing that branch's keyword
 * text. The parser marks the condition with the if-expression flag, so equals signs in it compare
 * instead of assign.
 */
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal class IfThenElseExpression : BaseExpression
    {
		public IfThenElseExpression(OperatorType expressionType)
		{
			ExpressionType = expressionType;
		}

		public IExpression IfExpression { get; set; }

		public IExpression ThenExpression { get; set; }

		public IExpression ElseExpression { get; set; }

		/// <summary>
		/// Parts whose ExpressionType is None are written bare and all others in parentheses; the
		/// else keyword and branch are written only when an else branch exists.
		/// </summary>
		public override string CreateExpression(IOperatorSymbols expressionSymbols)
		{
			var ifText = IfExpression.ExpressionType == OperatorType.None ? IfExpression.CreateExpression(expressionSymbols) : string.Format("({0})", IfExpression.CreateExpression(expressionSymbols));
			var thenText = ThenExpression.ExpressionType == OperatorType.None ? ThenExpression.CreateExpression(expressionSymbols) : string.Format("({0})", ThenExpression.CreateExpression(expressionSymbols));
			var elseText = string.Empty;

			if (ElseExpression != null)
			{
				elseText = ElseExpression.ExpressionType == OperatorType.None ? ElseExpression.CreateExpression(expressionSymbols) : string.Format("({0})", ElseExpression.CreateExpression(expressionSymbols));
				return string.Format(
				"{0} {1} {2} {3} {4} {5}",
				expressionSymbols.GetIfThenElseSymbol(IfThenElseType.If),
				ifText,
				expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Then),
				thenText,
				expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Else),
				elseText);
			}
			else
			{
				return string.Format(
				"{0} {1} {2} {3}",
				expressionSymbols.GetIfThenElseSymbol(IfThenElseType.If),
				ifText,
				expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Then),
				thenText);
			}
		}

		/// <summary>
		/// Converts the condition result with Convert.ToBoolean, where null counts as false, and
		/// evaluates only the matching branch. When that branch yields null, as an assignment does,
		/// or the condition is false with no else branch, the boolean itself is returned: "if a
		/// &gt; 1 then x = 5" with a = 3 assigns x and returns true.
		/// </summary>
		public override object GetValue(IExpressionContext expressionContext)
		{
			object result = null;
			var ifResult = IfExpression.GetValue(expressionContext);
			var booleanIfResult = System.Convert.ToBoolean(ifResult);
			if (booleanIfResult)
			{
				result = ThenExpression.GetValue(expressionContext);
			}
			else if (ElseExpression != null)
			{
				result = ElseExpression.GetValue(expressionContext);
			}

			if (result == null)
			{
				result = booleanIfResult;
			}

			return result;
		}

		public override bool FindVariable(string identifier)
		{
			return IfExpression.FindVariable(identifier) || ThenExpression.FindVariable(identifier) || (ElseExpression != null && ElseExpression.FindVariable(identifier));
		}

		/// <summary>
		/// The additional symbol is compared with the If, Then and Else keyword text to choose the
		/// branch. A leaf branch is replaced by a new binary node holding the old leaf and the
		/// identifier, and that node is written back to the same property; a compound branch
		/// extends itself.
		/// </summary>
		public override void AddExpression(IOperatorSymbols expressionSymbols, string identifier, string expressionSymbol, string additionalSymbol = "")
		{
			IExpression innerExpressionSide = null;

			if (additionalSymbol == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.If))
			{
				innerExpressionSide = this.IfExpression;
			}
			else if (additionalSymbol == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Then))
			{
				innerExpressionSide = this.ThenExpression;
			}
			else if (additionalSymbol == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Else))
			{
				innerExpressionSide = this.ElseExpression;
			}

			if (innerExpressionSide is ValueExpression)
			{
				IExpression newExpressionSide = new ValueExpression(OperatorType.None) { Value = identifier };
				var expressionWrapper = SimpleExpressionCreator.Instance.Create(expressionSymbols.GetExpressionType(expressionSymbol));

				expressionWrapper.LeftSide = innerExpressionSide;
				expressionWrapper.RightSide = newExpressionSide;
				if (additionalSymbol == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.If))
				{
					IfExpression = expressionWrapper;
					return;
				}
				else if (additionalSymbol == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Then))
				{
					ThenExpression = expressionWrapper;
					return;
				}
				else if (additionalSymbol == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Else))
				{
					ElseExpression = expressionWrapper;
					return;
				}
			}
			else
			{
				innerExpressionSide.AddExpression(expressionSymbols, identifier, expressionSymbol, additionalSymbol);
			}
		}

		/// <summary>
		/// Both methods stay empty: a conditional adds no function arguments, and the flag is not
		/// passed into its branches, so a then or else branch keeps its own assignment behaviour.
		/// </summary>
		public override void GetParametersValue(IExpressionContext expressionContext, ICollection<object> parameters)
		{
		}

		public override void SetIsPartOfIfExpression(bool isPartOfIfExpression)
		{
		}
	}
}
