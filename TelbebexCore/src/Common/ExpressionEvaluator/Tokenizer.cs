/*
 * Splits formula text into tokens with the vocabulary's regex, drops whitespace-only pieces, and
 * groups the remaining items into statements, each stored as one Formula. A new statement begins
 * wherever an If keyword follows an operand or a close parenthesis.
 */
using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal class Tokenizer : List<Formula>
	{
		private IOperatorSymbols expressionSymbols;

		public Tokenizer(IOperatorSymbols expressionSymbols, string expression)
		{
			this.expressionSymbols = expressionSymbols;
			var items = expressionSymbols.TokenizerRegex.Split(expression).Where(e => !string.IsNullOrWhiteSpace(e)).Select(e => new ExpressionItem(expressionSymbols, e)).ToList();
			while (items.Count != 0)
			{
				// IsNotEndOfSingleExpression accepts index 0, so each statement has at least one
				// item and every pass removes something, which lets the loop end.
				var formulas = items.TakeWhile((item, index) => IsNotEndOfSingleExpression(item, items, index));
				this.Add(new Formula(formulas));
				items.RemoveRange(0, formulas.Count());
			}
		}

		/// <summary>
		/// Ends the current statement before an If keyword that follows a non-operator or a close
		/// parenthesis. With "x = 1 If a &gt; 2 Then y = 3", where 1 is read as an operand, the
		/// text splits after 1. An If keyword right after = stays in the same statement.
		/// </summary>
		private bool IsNotEndOfSingleExpression(ExpressionItem currItem, List<ExpressionItem> items, int index)
		{
			if (index == 0)
			{
				return true;
			}

			if (!items[index - 1].IsOperator && currItem.Value.ToLower().Trim() == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.If))
			{
				// value If
				return false;
			}

			if (items[index - 1].ExpressionType == OperatorType.CloseParenthesis && currItem.Value.ToLower().Trim() == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.If))
			{
				// ) If
				return false;
			}

			return true;
		}
	}
}
