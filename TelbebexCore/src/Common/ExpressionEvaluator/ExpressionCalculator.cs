/*
 * Applies one operator, chosen by OperatorType, to two untyped operands through a table of
 * handlers that the private constructor fills and that the lazily created Instance singleton
 * shares with every caller. Arithmetic handlers convert both sides to decimal. The ordering
 * comparisons try the left side as a number, then both sides as dates, then the right side as a
 * bg-BG date. And, Or and Not convert to bool. Results come back boxed as decimal or bool.
 */
namespace Telbebex.Core.Common.ExpressionEvaluator
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class ExpressionCalculator
    {
        private static ExpressionCalculator instance;

        /// <summary>
        /// One handler per supported OperatorType; CalculateExpression rejects any operator that
        /// has no entry here.
        /// </summary>
        private Dictionary<OperatorType, Calculate> actions = new Dictionary<OperatorType, Calculate>();

        private ExpressionCalculator()
        {
            this.actions.Add(OperatorType.Plus, this.CalculatePlus);
            this.actions.Add(OperatorType.Minus, this.CalculateMinus);
            this.actions.Add(OperatorType.Multiply, this.CalculateMultiply);
            this.actions.Add(OperatorType.Divide, this.CalculateDivide);
            this.actions.Add(OperatorType.Percent, this.CalculatePercent);
            this.actions.Add(OperatorType.Greater, this.CalculateGreater);
            this.actions.Add(OperatorType.GreaterAndEqual, this.CalculateGreaterAndEqual);
            this.actions.Add(OperatorType.Equal, this.CalculateEqual);
            this.actions.Add(OperatorType.Lower, this.CalculateLower);
            this.actions.Add(OperatorType.LowerAndEqual, this.CalculateLowerAndEqual);
            this.actions.Add(OperatorType.NotEqual, this.CalculateNotEqual);
            this.actions.Add(OperatorType.And, this.CalculateAnd);
            this.actions.Add(OperatorType.Or, this.CalculateOr);
            this.actions.Add(OperatorType.Not, this.CalculateNot);
        }

        public static ExpressionCalculator Instance
        {
            get
            {
                // Built on the first read and reused afterwards, so later calls see the same
                // handler table.
                if (instance == null)
                {
                    instance = new ExpressionCalculator();
                }

                return instance;
            }
        }

        /// <summary>
        /// Every handler takes both operands, so unary Not still receives a rightSide, which it
        /// never reads.
        /// </summary>
        private delegate object Calculate(object leftSide, object rightSide);

        private object CalculatePlus(object leftSide, object rightSide)
        {
            // Convert.ToDecimal accepts numbers and numeric strings, parsed with the current
            // culture, and turns null into 0.
            return Convert.ToDecimal(leftSide) + Convert.ToDecimal(rightSide);
        }

        private object CalculateMinus(object leftSide, object rightSide)
        {
            return Convert.ToDecimal(leftSide) - Convert.ToDecimal(rightSide);
        }

        private object CalculateMultiply(object leftSide, object rightSide)
        {
            return Convert.ToDecimal(leftSide) * Convert.ToDecimal(rightSide);
        }

        private object CalculateDivide(object leftSide, object rightSide)
        {
            // A right side equal to zero makes the decimal division throw DivideByZeroException to
            // the caller.
            return Convert.ToDecimal(leftSide) / Convert.ToDecimal(rightSide);
        }

        /// <summary>
        /// Gives rightSide percent of leftSide: 200 and 15 yield 200 * 15 / 100 = 30.
        /// </summary>
        private object CalculatePercent(object leftSide, object rightSide)
        {
            return Convert.ToDecimal(leftSide) * Convert.ToDecimal(rightSide) / 100.0m;
        }

        private object CalculateGreater(object leftSide, object rightSide)
        {
            decimal resultLeft;
            // A left side whose text parses as a decimal forces a numeric comparison, and the
            // right side must then convert to decimal or Convert throws; "10" against 9 compares
            // as 10 > 9, true.
            if (decimal.TryParse(leftSide.ToString(), out resultLeft))
            {
                return resultLeft > Convert.ToDecimal(rightSide);
            }

            // Otherwise both sides are parsed as dates with the current culture, and failing that
            // the right side is parsed again with bg-BG formats.
            DateTime dateLeft, dateRight;
            if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
             DateTime.TryParse(rightSide.ToString(), out dateRight))
            {
                return dateLeft > Convert.ToDateTime(rightSide);
            }
            else if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
            DateTime.TryParse(rightSide.ToString(), new CultureInfo("bg-BG"), DateTimeStyles.None, out dateRight))
            {
                return dateLeft > dateRight;
            }

            // Operands that are neither numbers nor dates yield false rather than an exception;
            // leftSide itself must be non-null, since its ToString is called first.
            return false;
        }

        /// <summary>
        /// Same order of attempts as CalculateGreater, with &gt;= as the test.
        /// </summary>
        private object CalculateGreaterAndEqual(object leftSide, object rightSide)
        {
            decimal resultLeft;
            if (decimal.TryParse(leftSide.ToString(), out resultLeft))
            {
                return resultLeft >= Convert.ToDecimal(rightSide);
            }

            DateTime dateLeft, dateRight;
            if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
             DateTime.TryParse(rightSide.ToString(), out dateRight))
            {
                return dateLeft >= Convert.ToDateTime(rightSide);
            }
            else if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
            DateTime.TryParse(rightSide.ToString(), new CultureInfo("bg-BG"), DateTimeStyles.None, out dateRight))
            {
                return dateLeft >= dateRight;
            }

            return false;
        }

        private object CalculateEqual(object leftSide, object rightSide)
        {
            decimal num1;
            decimal num2;
            
            // Operands of different runtime types that both parse as decimals compare by value, so
            // int 5 and decimal 5m are equal.
            if(leftSide.GetType() != rightSide.GetType() && decimal.TryParse(leftSide.ToString(), out num1) && decimal.TryParse(rightSide.ToString(), out num2))
            {
                return num1 == num2;
            }

            // Same-type operands, and mixed types that are not both numeric, use the left
            // operand's Equals, so the strings "5" and "05" are not equal.
            return leftSide.Equals(rightSide);
        }

        /// <summary>
        /// Same order of attempts as CalculateGreater, with &lt; as the test.
        /// </summary>
        private object CalculateLower(object leftSide, object rightSide)
        {
            decimal resultLeft;
            if (decimal.TryParse(leftSide.ToString(), out resultLeft))
            {
                return resultLeft < Convert.ToDecimal(rightSide);
            }

            DateTime dateLeft, dateRight;
            if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
             DateTime.TryParse(rightSide.ToString(), out dateRight))
            {
                return dateLeft < Convert.ToDateTime(rightSide);
            }
            else if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
             DateTime.TryParse(rightSide.ToString(), new CultureInfo("bg-BG"), DateTimeStyles.None, out dateRight))
            {
                return dateLeft < dateRight;
            }

            return false;
        }

        /// <summary>
        /// Same order of attempts as CalculateGreater, with &lt;= as the test.
        /// </summary>
        private object CalculateLowerAndEqual(object leftSide, object rightSide)
        {
            decimal resultLeft;
            if (decimal.TryParse(leftSide.ToString(), out resultLeft))
            {
                return resultLeft <= Convert.ToDecimal(rightSide);
            }

            DateTime dateLeft, dateRight;
            if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
             DateTime.TryParse(rightSide.ToString(), out dateRight))
            {
                return dateLeft <= Convert.ToDateTime(rightSide);
            }
            else if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
            DateTime.TryParse(rightSide.ToString(), new CultureInfo("bg-BG"), DateTimeStyles.None, out dateRight))
            {
                return dateLeft <= dateRight;
            }

            return false;
        }

        private object CalculateNotEqual(object leftSide, object rightSide)
        {
            decimal resultLeft;
            // A numeric left side decides numerically even when both operands are strings: "5" and
            // "05" give false here.
            if (decimal.TryParse(leftSide.ToString(), out resultLeft))
            {
                return resultLeft != Convert.ToDecimal(rightSide);
            }

            DateTime dateLeft, dateRight;
            if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
             DateTime.TryParse(rightSide.ToString(), out dateRight))
            {
                return dateLeft != Convert.ToDateTime(rightSide);
            }
            else if (DateTime.TryParse(leftSide.ToString(), out dateLeft) &&
            DateTime.TryParse(rightSide.ToString(), new CultureInfo("bg-BG"), DateTimeStyles.None, out dateRight))
            {
                return dateLeft != dateRight;
            }

            // Two values that are neither numbers nor dates differ when they are not equal.
            return !(bool)CalculateEqual(leftSide, rightSide);
        }

        /// <summary>
        /// The right side is converted only when the left is true, because &amp;&amp;
        /// short-circuits; Convert.ToBoolean takes bools, numbers (nonzero is true) and the strings
        /// "True" or "False" in any case.
        /// </summary>
        private object CalculateAnd(object leftSide, object rightSide)
        {
            return Convert.ToBoolean(leftSide) && Convert.ToBoolean(rightSide);
        }

        private object CalculateOr(object leftSide, object rightSide)
        {
            return Convert.ToBoolean(leftSide) || Convert.ToBoolean(rightSide);
        }

        private object CalculateNot(object leftSide, object rightSide)
        {
            return !Convert.ToBoolean(leftSide);
        }

        /// <summary>
        /// Looks up the handler for expressionType and runs it on the operands; an operator with no
        /// handler throws ArgumentException, and conversion exceptions from a handler pass through
        /// unchanged.
        /// </summary>
        public object CalculateExpression(object leftSide, object rightSide, OperatorType expressionType)
        {
            if (actions.ContainsKey(expressionType))
            {
                return actions[expressionType](leftSide, rightSide);
            }

            throw new ArgumentException("SyntaxExpressionType is missing!");
        }
    }
}
