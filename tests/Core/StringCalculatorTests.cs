/*
 * Checks CalcString on precedence, nesting, left-to-right subtraction, a unary minus, a comma
 * decimal, power and factorial; unbalanced parentheses and an empty string must give 0.
 */
using Telbebex.Core.Common;
using Xunit;

namespace Telbebex.Tests.Core
{
    public class StringCalculatorTests
    {
        [Theory]
        [InlineData("2 + 3 * 4", 14)]
        [InlineData("2*(3+(1+1))", 10)]
        [InlineData("10-2-3", 5)]
        [InlineData("5+-2", 3)]
        [InlineData("1-(2-5)", 4)]
        [InlineData("7/2", 3.5)]
        [InlineData("1,5*2", 3)]
        [InlineData("2^10", 1024)]
        [InlineData("5!", 120)]
        [InlineData("5-0+1", 6)]
        [InlineData("2)+1", 0)]
        [InlineData("(1+2", 0)]
        [InlineData("", 0)]
        public void CalculatesTheExpression(string expression, double expected)
        {
            // Attribute arguments cannot be decimal, so the expected value arrives as a double and
            // is cast here.
            Assert.Equal((decimal)expected, StringCalculator.CalcString(expression));
        }
    }
}
