/*
 * Base for nodes with a single operand held in LeftSide, such as negation and function calls.
 * Evaluation, variable search, argument collection and the if-condition flag all forward to that
 * operand, and the calculator receives null as the missing second operand.
 */
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal abstract class BaseOneSideExpression : BaseExpression
	{
		public IExpression LeftSide { get; set; }

		public override object GetValue(IExpressionContext expressionContext)
		{
			return ExpressionCalculator.Instance.CalculateExpression(LeftSide.GetValue(expressionContext), null, ExpressionType);
		}

		public override bool FindVariable(string identifier)
		{
			return LeftSide.FindVariable(identifier);
		}

		/// <summary>
		/// Appends a new identifier inside the operand. A leaf operand is replaced by a binary node
		/// of the symbol's type, with the old leaf on the left and the identifier on the right, so
		/// not(a) with "b" and the And symbol becomes not(a And b). A compound operand handles the
		/// call itself.
		/// </summary>
		public override void AddExpression(IOperatorSymbols expressionSymbols, string identifier, string expressionSymbol, string additionalSymbol = "")
		{
			if (LeftSide is ValueExpression)
			{
				IExpression newLeftSide = new ValueExpression(OperatorType.None) { Value = identifier };
				var expressionWrapper = SimpleExpressionCreator.Instance.Create(expressionSymbols.GetExpressionType(expressionSymbol));
				expressionWrapper.LeftSide = this.LeftSide;
				expressionWrapper.RightSide = newLeftSide;
				LeftSide = expressionWrapper;
			}
			else
			{
				LeftSide.AddExpression(expressionSymbols, identifier, expressionSymbol, additionalSymbol);
			}
		}

		public override void GetParametersValue(IExpressionContext expressionContext, ICollection<object> parameters)
		{
			LeftSide.GetParametersValue(expressionContext, parameters);
		}

		public override void SetIsPartOfIfExpression(bool isPartOfIfExpression)
		{
			IsPartOfIfExpression = isPartOfIfExpression;
			LeftSide.SetIsPartOfIfExpression(isPartOfIfExpression);
		}
	}
}
