/*
 * Binary node used for most operators, holding LeftSide and RightSide. Rendering brackets each
 * side by priority, and evaluation computes both sides and hands them to ExpressionCalculator with
 * the node type. Comma nodes also serve as argument lists for function calls. AndOrExpression and
 * EqualExpression change the rendering and evaluation.
 */
using System.Collections.Generic;
using Telbebex.Core.Interfaces.Helpers;

namespace Telbebex.Core.Common.ExpressionEvaluator
{
	internal class SimpleExpression : BaseExpression
    {
        public IExpression LeftSide { get; set; }

        public IExpression RightSide { get; set; }

        public override string CreateExpression(IOperatorSymbols expressionSymbols)
        {
            var leftSideText = CreateExpression(expressionSymbols, LeftSide);
            var rightSideText = CreateExpression(expressionSymbols, RightSide);
            return string.Format("{0} {1} {2}", leftSideText, expressionSymbols.GetSimpleExpressionSymbol(ExpressionType), rightSideText);
        }

        public override object GetValue(IExpressionContext expressionContext)
        {
            // Both sides are always evaluated before the calculator runs, even for And and Or.
            return ExpressionCalculator.Instance.CalculateExpression(LeftSide.GetValue(expressionContext), RightSide.GetValue(expressionContext), ExpressionType);
        }

        public override bool FindVariable(string identifier)
        {
            return LeftSide.FindVariable(identifier) || RightSide.FindVariable(identifier);
        }

        /// <summary>
        /// Appends at this level by pushing the current node down. A new node with the same type
        /// and sides becomes the left side, the identifier becomes the right side, and this node
        /// takes the symbol's type, so a + b with identifier c and "*" becomes (a + b) * c.
        /// </summary>
        public override void AddExpression(IOperatorSymbols expressionSymbols, string identifier, string expressionSymbol, string additionalSymbol = "")
        {
            IExpression newRightSide = new ValueExpression(OperatorType.None) { Value = identifier };
            var expressionWrapper = SimpleExpressionCreator.Instance.Create(this.ExpressionType);
            expressionWrapper.LeftSide = this.LeftSide;
            expressionWrapper.RightSide = this.RightSide;
            LeftSide = expressionWrapper;
            RightSide = newRightSide;
            ExpressionType = expressionSymbols.GetExpressionType(expressionSymbol);
        }

        /// <summary>
        /// Collects comma-separated arguments in order. For f(a, b, c) the tree is Comma(Comma(a,
        /// b), c): the outer call first recurses left, where the inner node adds a and b, then
        /// skips its comma left side and adds c, giving [a, b, c]. Non-comma nodes only forward the
        /// call to their left side.
        /// </summary>
        public override void GetParametersValue(IExpressionContext expressionContext, ICollection<object> parameters)
        {
            LeftSide.GetParametersValue(expressionContext, parameters);
            if (this.ExpressionType == OperatorType.Comma && LeftSide.ExpressionType != OperatorType.Comma)
            {
                parameters.Add(LeftSide.GetValue(expressionContext));
            }

            if (this.ExpressionType == OperatorType.Comma && RightSide.ExpressionType != OperatorType.Comma)
            {
                parameters.Add(RightSide.GetValue(expressionContext));
            }
        }

        /// <summary>
        /// Marks the whole subtree, so every equals sign anywhere inside an if-condition compares
        /// rather than assigns.
        /// </summary>
        public override void SetIsPartOfIfExpression(bool isPartOfIfExpression)
        {
            IsPartOfIfExpression = isPartOfIfExpression;
            LeftSide.SetIsPartOfIfExpression(isPartOfIfExpression);
            RightSide.SetIsPartOfIfExpression(isPartOfIfExpression);
        }
    }
}
