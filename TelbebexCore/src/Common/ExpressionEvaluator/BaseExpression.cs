/*
 * Defines the common shape of the expression node classes: a node type, a flag marking nodes
 * inside an if-condition, and abstract operations for rendering, evaluating, collecting function
 * arguments, searching and extending the tree. Subclasses share the bracketing helper below when
 * rendering child nodes.
 */
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal abstract class BaseExpression : IExpression
	{
		public OperatorType ExpressionType { get; set; }

		public bool IsPartOfIfExpression { get; set; }

		public abstract string CreateExpression(IOperatorSymbols expressionSymbols);

		public abstract object GetValue(IExpressionContext expressionContext);

		public abstract void GetParametersValue(IExpressionContext expressionContext, ICollection<object> parameters);

		public abstract bool FindVariable(string identifier);

		public abstract void AddExpression(IOperatorSymbols expressionSymbols, string identifier, string expressionSymbol, string additionalSymbol = "");

		public abstract void SetIsPartOfIfExpression(bool isPartOfIfExpression);

		/// <summary>
		/// Renders a child node and wraps it in parentheses only when both node types have a
		/// priority and this node binds strictly tighter than the child. A Multiply parent (7) over
		/// a Plus child (5) gives "(a + b)", while a Plus child under a Minus parent (both 5) stays
		/// bare.
		/// </summary>
		protected string CreateExpression(IOperatorSymbols expressionSymbols, IExpression prevExpression)
		{
			var expression = prevExpression.CreateExpression(expressionSymbols).Trim();
			if (OperatorPriorities.Instance.ContainsType(prevExpression.ExpressionType) &&
				OperatorPriorities.Instance.ContainsType(ExpressionType) &&
				OperatorPriorities.Instance.FirstIsWithHigherPriority(ExpressionType, prevExpression.ExpressionType))
			{
				return string.Format("({0})", expression);
			}

			return expression;
		}
	}
}
