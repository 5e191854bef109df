/*
 * Parses price-rule formulas with RpnParser and the price-rule operator symbols, then evaluates
 * each tree against a Stay. Each case checks the returned value and the change made to PriceValue.
 * It also checks that printing the tree and parsing the printout again gives the same text.
 */
using System;
using System.Globalization;
using Telbebex.Core.Common.ExpressionEvaluator;
using Xunit;

namespace Telbebex.Tests.Core
{
    public class PriceRuleFormulaTests
    {
        // The object a rule runs on: its properties are the formula's variables, any other name is a constant.
        private class Stay : IExpressionContext
        {
            public decimal PriceValue { get; set; }
            public string RoomType { get; set; } = "Double";

            public void AddVariable(string variableName, object value) { }

            public object GetVariableValue(string variableName)
            {
                var name = variableName.Trim();
                // For a known property name the Stay itself is returned, with the name trimmed;
                // any other name comes back as its own text. That is how Suite in the last case
                // becomes a string constant.
                return GetType().GetProperty(name) != null ? this : (object)name;
            }

            /// <summary>
            /// No formula here calls a function, so the function hook and AddVariable do nothing.
            /// </summary>
            public object EvaluateFunction(string functionName, IExpression parameters) { return null; }
        }

        private static readonly OperatorSymbolsPriceRules Symbols = new OperatorSymbolsPriceRules();

        /// <summary>
        /// % takes a percentage: 15 % of 200 is 30, so (100 + 20) * 2 - 30 = 210. An assignment
        /// evaluates to 0 but sets PriceValue, here 100 * 2 + 10 = 210. The conditional returns its
        /// condition and runs one branch: 150 becomes 90, while 50 becomes 45.
        /// </summary>
        [Theory]
        [InlineData("PriceValue >= 100 и PriceValue < 200", 150, "True", 150, "(PriceValue >= 100) и (PriceValue < 200)")]
        [InlineData("(PriceValue + 20) * 2 - 200 % 15", 100, "210", 100, "(PriceValue + 20) * 2 - 200 % 15")]
        [InlineData("PriceValue = PriceValue * 2 + 10", 100, "0", 210, "PriceValue = PriceValue * 2 + 10")]
        [InlineData("ако PriceValue = 150 то PriceValue = 90 иначе PriceValue = PriceValue - 5", 150, "True", 90,
            "ако (PriceValue = 150) то (PriceValue = 90) иначе (PriceValue = PriceValue - 5)")]
        [InlineData("ако PriceValue = 150 то PriceValue = 90 иначе PriceValue = PriceValue - 5", 50, "False", 45,
            "ако (PriceValue = 150) то (PriceValue = 90) иначе (PriceValue = PriceValue - 5)")]
        [InlineData("ако RoomType <> Suite то PriceValue = 80", 100, "True", 80, "ако (RoomType <> Suite) то (PriceValue = 80)")]
        public void FormulaIsParsedEvaluatedAndPrintedAgain(string formula, int price, string result, int priceAfter, string printed)
        {
            var stay = new Stay { PriceValue = price };
            var tree = RpnParser.CreateExpressionTree(Symbols, formula);

            // The "0.##" format drops trailing decimal zeros. A bool result is not formatted by it
            // and prints as True or False.
            Assert.Equal(result, string.Format(CultureInfo.InvariantCulture, "{0:0.##}", tree.CalculateValue(stay)));
            Assert.Equal(priceAfter, stay.PriceValue);
            // The printer brackets the operands of the logical and conditional words, which the
            // input did not do.
            Assert.Equal(printed, tree.CreateExpression(Symbols));
            // Parsing the printout and printing it again must give the same text, so the output
            // can be stored and read back without drift.
            Assert.Equal(printed, RpnParser.CreateExpressionTree(Symbols, printed).CreateExpression(Symbols));
        }

        [Fact]
        public void MalformedFormulaIsRejected()
        {
            // An unclosed bracket, and a then-branch with no condition word before it, are both
            // rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => RpnParser.CreateExpressionTree(Symbols, "(PriceValue + 1"));
            Assert.Throws<ArgumentException>(() => RpnParser.CreateExpressionTree(Symbols, "PriceValue то 1"));
        }
    }
}
