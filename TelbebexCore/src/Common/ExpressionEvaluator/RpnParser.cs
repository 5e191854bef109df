/*
 * Converts formula text into an ExpressionTree in three stages. The tokenizer cuts the text into
 * statements, GetNotation reorders each statement into postfix order with the shunting-yard
 * method, and the private CreateExpressionTree folds the postfix items into nodes on a stack. Each
 * statement becomes one entry of the returned tree.
 */
using System;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	public static class RpnParser
	{
		/// <summary>
		/// Operands go straight to output, and operators wait on a stack until an operator of equal
		/// or lower priority arrives. For 2 + 3 * 4, Multiply (7) outranks Plus (5) and is pushed
		/// above it, giving 2 3 4 * +. A conditional "if a &gt; b then c else d" becomes a b &gt;
		/// if c then d else, because the three keywords share priority 1.
		/// </summary>
		private static List<ExpressionItem> GetNotation(Formula formula)
		{
			var output = new List<ExpressionItem>();
			var stack = new Stack<ExpressionItem>();
			foreach (var item in formula)
			{
				if (string.IsNullOrWhiteSpace(item.Value))
				{
					continue;
				}

				if (!item.IsOperator)
				{
					output.Add(item);
				}
				else if (item.ExpressionType == OperatorType.OpenParenthesis)
				{
					stack.Push(item);
				}
				else if (item.ExpressionType == OperatorType.CloseParenthesis)
				{
					// Moves operators to output until the matching open parenthesis, which is
					// dropped together with the close one. If no open parenthesis is left,
					// Stack.Pop throws InvalidOperationException.
					var temp = stack.Pop();
					while (temp.ExpressionType != OperatorType.OpenParenthesis)
					{
						output.Add(temp);
						temp = stack.Pop();
					}
				}
				else
				{
					// Pushes directly when nothing of equal or higher priority is on top.
					// Otherwise it pops until the top binds less tightly or is an open
					// parenthesis, and then pushes.
					if (stack.Count == 0 || stack.Peek().ExpressionType == OperatorType.OpenParenthesis ||
						OperatorPriorities.Instance.FirstIsWithHigherPriority(item.ExpressionType, stack.Peek().ExpressionType))
					{
						stack.Push(item);
						continue;
					}

					while (stack.Count != 0)
					{
						if (OperatorPriorities.Instance.FirstIsWithHigherPriority(item.ExpressionType, stack.Peek().ExpressionType) || stack.Peek().ExpressionType == OperatorType.OpenParenthesis)
						{
							break;
						}

						var temp = stack.Pop();
						output.Add(temp);
					}

					stack.Push(item);
				}
			}

			while (stack.Count != 0)
			{
				var temp = stack.Pop();
				if (temp.ExpressionType == OperatorType.OpenParenthesis)
				{
					throw new ArgumentException("Unmatched braces");
				}

				output.Add(temp);
			}

			return output;
		}

		/// <summary>
		/// Operands become ValueExpression leaves pushed on a stack, and each operator pops its
		/// operands and pushes the new node, so for a valid statement one node remains and is
		/// returned. For a b &gt; if c then d else, the comparison is built first, if wraps it as
		/// the condition, and then and else attach c and d to that same node.
		/// </summary>
		private static IExpression CreateExpressionTree(IOperatorSymbols expressionSymbols, List<ExpressionItem> expressionNotation)
		{
			var stack = new Stack<IExpression>();

			foreach (var item in expressionNotation)
			{
				if (!item.IsOperator)
				{
					var valueExpression = new ValueExpression(item.ExpressionType) { Value = item.Value };
					stack.Push(valueExpression);
					continue;
				}

				switch (item.ExpressionType)
				{
					case OperatorType.Not:
						CreateOneSideExpression<NotExpression>(stack, item.ExpressionType);
						break;
					case OperatorType.Function:
						CreateOneSideExpression<FunctionExpression>(stack, item.ExpressionType).FunctionName = item.Value.Trim();
						break;
					case OperatorType.IfThenElse:
						{
							var ifThenElseExpression = CreateIfThenElseExpression(expressionSymbols, item, stack);
							stack.Push(ifThenElseExpression);
						}
						break;
					default:
						{
							var expressionWrapper = SimpleExpressionCreator.Instance.Create(item.ExpressionType);
							// The right operand is on top of the stack, so it must be popped
							// before the left one; otherwise a - b would become b - a.
							expressionWrapper.RightSide = stack.Pop();
							expressionWrapper.LeftSide = stack.Pop();
							stack.Push(expressionWrapper);
						}

						break;
				}
			}

			return stack.Pop();
		}

		/// <summary>
		/// Replaces the top operand with a one-operand node of type T wrapping it, and returns the
		/// node so the caller can set extra data such as the function name.
		/// </summary>
		private static T CreateOneSideExpression<T>(Stack<IExpression> expressions, OperatorType expressionType)
			where T : BaseOneSideExpression, new()
		{
			if (expressions.Peek() == null)
			{
				throw new ArgumentException("There is no value for the operation!");
			}

			var oneSideExpression = new T
			{
				LeftSide = expressions.Pop(),
				ExpressionType = expressionType
			};
			expressions.Push(oneSideExpression);
			return oneSideExpression;
		}

		/// <summary>
		/// Keyword text is lowercased and trimmed before the comparison, so capitalised keywords
		/// work. The If keyword starts a node from the condition and flags it. Then and Else each
		/// pop their branch and expect the node started by If directly beneath it; anything else
		/// throws ArgumentException.
		/// </summary>
		private static IExpression CreateIfThenElseExpression(IOperatorSymbols expressionSymbols, ExpressionItem expressionItem, Stack<IExpression> expressions)
		{
			if (expressionItem.Value.ToLower().Trim() == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.If))
			{
				var ifExpression = new IfThenElseExpression(expressionItem.ExpressionType)
				{
					IfExpression = expressions.Pop()
				};
				ifExpression.IfExpression.SetIsPartOfIfExpression(true);
				return ifExpression;
			}
			else if (expressionItem.Value.ToLower().Trim() == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Then))
			{
				var thenExpression = expressions.Pop();
				var ifExpression = expressions.Pop() as IfThenElseExpression;
				if (ifExpression == null)
				{
					throw new ArgumentException("If operator is missing!");  
				}

				ifExpression.ThenExpression = thenExpression;
				return ifExpression;
			}
			else if (expressionItem.Value.ToLower().Trim() == expressionSymbols.GetIfThenElseSymbol(IfThenElseType.Else))
			{
				var elseExpression = expressions.Pop();
				var ifExpression = expressions.Pop() as IfThenElseExpression;
				if (ifExpression == null)
				{
					throw new ArgumentException("If operator is missing!");
				}

				ifExpression.ElseExpression = elseExpression;
				return ifExpression;
			}
			else
			{
				throw new ArgumentException("Unexpected If operator type!");
			}
		}

		/// <summary>
		/// Each tokenizer statement is parsed on its own, so the returned tree has one entry per
		/// statement in source order.
		/// </summary>
		public static ExpressionTree CreateExpressionTree(IOperatorSymbols expressionSymbols, string expression)
		{
			var tokens = new Tokenizer(expressionSymbols, expression);
			var expressions = new ExpressionTree();
			foreach (var currentLine in tokens)
			{
				var postfix = GetNotation(currentLine);
				expressions.Add(CreateExpressionTree(expressionSymbols, postfix));
			}

			return expressions;
		}
	}
}
