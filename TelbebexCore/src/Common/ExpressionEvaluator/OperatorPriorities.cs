/*
 * Shared singleton table of operator binding strength, where a larger number binds tighter. The
 * RPN parser uses it to decide when operators leave the stack, and BaseExpression uses it to
 * decide when a child needs parentheses in rendered text. IfThenElse and Comma share the lowest
 * level, so they bind loosest.
 */
using System;
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	public class OperatorPriorities
	{
		private OperatorPriorities()
		{
			priorities.Add(OperatorType.IfThenElse, 1);
			priorities.Add(OperatorType.Comma, 1);
			priorities.Add(OperatorType.Or, 2);
			priorities.Add(OperatorType.And, 3);
			priorities.Add(OperatorType.Equal, 4);
			priorities.Add(OperatorType.NotEqual, 4);
			priorities.Add(OperatorType.Greater, 4);
			priorities.Add(OperatorType.GreaterAndEqual, 4);
			priorities.Add(OperatorType.Lower, 4);
			priorities.Add(OperatorType.LowerAndEqual, 4);
			priorities.Add(OperatorType.Plus, 5);
			priorities.Add(OperatorType.Minus, 5);
			priorities.Add(OperatorType.Not, 6);
			priorities.Add(OperatorType.Function, 6);
			priorities.Add(OperatorType.Multiply, 7);
			priorities.Add(OperatorType.Divide, 7);
			priorities.Add(OperatorType.Percent, 8);
			priorities.Add(OperatorType.OpenParenthesis, 9);
			priorities.Add(OperatorType.CloseParenthesis, 10);
		}

		public static OperatorPriorities Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// The comparison is strict, so equal priorities give false. This makes the parser pop
		/// operators of the same level, which reads a - b - c as (a - b) - c. Throws
		/// ArgumentException when either type is not in the table, for example OperatorType.None.
		/// </summary>
		public bool FirstIsWithHigherPriority(OperatorType firstType, OperatorType secondType)
		{
			if (priorities.ContainsKey(firstType) && priorities.ContainsKey(secondType))
			{
				return priorities[firstType] > priorities[secondType];
			}
			else
			{
				throw new ArgumentException("Type is missing!");
			}
		}

		/// <summary>
		/// Lets callers check both types before FirstIsWithHigherPriority, so unlisted types are
		/// skipped instead of throwing.
		/// </summary>
		public bool ContainsType(OperatorType type)
		{
			return priorities.ContainsKey(type);
		}

		private Dictionary<OperatorType, int> priorities = new Dictionary<OperatorType, int>();

		private static OperatorPriorities instance = new OperatorPriorities();
	}
}
