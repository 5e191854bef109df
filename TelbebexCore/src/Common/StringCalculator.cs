/*
 * Evaluates an arithmetic string to a decimal by repeated text rewriting. CalcString normalizes
 * separators and spaces, replaces each bracket group, innermost first, with its value, and hands
 * the rest to GivePrecedence, which keeps calling SolveFor until no operator is left. SolveFor
 * locates one operator, reads its operands as text through GetNumFrom, computes with Eval or Fact
 * and splices the result back into the string. Unbalanced brackets, and format or overflow errors
 * in the final pass, yield 0.
 */
namespace Telbebex.Core.Common
{
    using System;
    using System.Globalization;

    public sealed class StringCalculator
    {
        /// <summary>
        /// Captured once, when the type is initialized; every "." and "," in the input is rewritten
        /// to it.
        /// </summary>
        private static readonly string DecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        private StringCalculator()
        {
        }

        public static decimal CalcString(string expr)
        {
            decimal calcString = 0.0m;
            decimal i = 0.0m;
            string chr;
            decimal start = 0.0m;
            decimal end = 0.0m;

            expr = expr.Trim();
            // Because both "." and "," become the decimal separator, "1,5" and "1.5" read alike
            // and "1,000" reads as 1.
            expr = expr.Replace(".", DecimalSeparator);
            expr = expr.Replace(",", DecimalSeparator);
            expr = expr.Replace(" ", string.Empty);

            // handles brackets
            if (expr.Contains("("))
            {
                // i is the 1-based scan position and start the position of the latest "(", so the
                // first ")" found closes the innermost open group.
                i = 1;
                while (expr.Contains("("))
                {
                    // A '(' that is never closed ends evaluation with 0, as a stray ')' does.
                    if (i > expr.Length)
                    {
                        return calcString;
                    }

                    chr = expr.Substring(Convert.ToInt32(i - 1), 1);

                    if (chr == "(")
                    {
                        start = i;
                    }
                    else if (chr == ")")
                    {
                        if (start == 0.0m)
                        {
                            return calcString;
                        }

                        end = i;
                        // Substring from index start with length end - start - 1 is the text
                        // between the brackets: for "2*(3+4)", start 3 and end 7 give "3+4", which
                        // evaluates to 7.
                        i = Convert.ToDecimal(GivePrecedence(expr.Substring(Convert.ToInt32(start), Convert.ToInt32(end - start - 1))));
                        // Replaces the whole group with its value, so "2*(3+4)" becomes "2*7"; a
                        // negative value can leave "--" or "+-", which SolveFor later folds.
                        expr = expr.Substring(0, Convert.ToInt32(start - 1)) + i + expr.Substring(Convert.ToInt32(end), expr.Length - Convert.ToInt32(end));

                        start = 0.0m;
                        end = 0.0m;
                        i = 0.0m;
                    }

                    i += 1;
                }
            }

            if (!string.IsNullOrEmpty(expr))
            {
                try
                {
                    // Only this final pass maps FormatException and OverflowException to 0; errors
                    // inside bracket groups, and a DivideByZeroException anywhere, reach the
                    // caller.
                    calcString = Convert.ToDecimal(GivePrecedence(expr));
                }
                catch (FormatException)
                {
                    calcString = 0.0m;
                }
                catch (OverflowException)
                {
                    calcString = 0.0m;
                }
            }
            else
            {
                // Reached only when the input is empty or all spaces, where i is still 0.
                return i;
            }

            return calcString;
        }

        /// <summary>
        /// Gives precedence to the operands(*, /, ^, +, -).
        /// </summary>
        /// <param name="expr">The expression.</param>
        private static string GivePrecedence(string expr)
        {
            string solveStr = null;
            solveStr = string.Empty;
            // Each pass rewrites one operator application, trying !, ^, /, *, + and - in that
            // order, so "2+3*4" becomes "2+12" and then "14".
            for (; expr.Contains("!") | expr.Contains("*") | expr.Contains("/") | expr.Contains("^") | expr.Contains("+") | expr.Contains("-"); expr = solveStr)
            {
                if (expr.Contains("!"))
                {
                    solveStr = SolveFor("!", expr);
                }
                else if (expr.Contains("^"))
                {
                    solveStr = SolveFor("^", expr);
                }
                else if (expr.Contains("/"))
                {
                    solveStr = SolveFor("/", expr);
                }
                else if (expr.Contains("*"))
                {
                    solveStr = SolveFor("*", expr);
                }
                else if (expr.Contains("+"))
                {
                    solveStr = SolveFor("+", expr);
                }
                else if (expr.Contains("-"))
                {
                    solveStr = SolveFor("-", expr);
                }

                // An empty result from SolveFor means the operator could not be applied, as with a
                // lone "-5"; the current text is returned as the result.
                if (string.IsNullOrEmpty(solveStr))
                {
                    return expr;
                }
            }

            return expr;
        }

        /// <summary>
        /// Solves for the expression suing the sign given
        /// </summary>
        /// <param name="sign">
        /// The sign.
        /// </param>
        /// <param name="expr">
        /// The expr.
        /// </param>
        /// <returns>
        /// The Solve For.
        /// </returns>
        private static string SolveFor(string sign, string expr)
        {
            int intIndex = 0;
            int j = 0;
            int intLen = 0;
            string func = null;
            string prevExpr = null;
            int i;
            func = string.Empty;
            j = 1;
            intIndex = expr.IndexOf(sign) + 1;
            if (sign == "!")
            {
            }
            else
            {
                if (sign == "+" | sign == "-")
                {
                    // "5+-2" becomes "5-2" and "1--3" (a bracket's negative result) "1+3", so the right
                    // operand carries one sign.
                    expr = expr.Replace("+-", "-").Replace("--", "+");
                    // The first number of the expression, read from position 1 together with any
                    // leading sign.
                    prevExpr = GetNumFrom(1, expr);
                    // A single signed number such as "-5" has no second operand, so the empty
                    // result tells GivePrecedence to stop.
                    if (prevExpr.Length == expr.Length)
                    {
                        return string.Empty;
                    }

                    func = GetNumFrom(prevExpr.Length + 1, expr);
                    // + and - are worked left to right. The second number is read with its sign,
                    // and that sign picks the operation: "5-2+1" becomes "3+1", "5-0+1" "5+1".
                    if (func.StartsWith("-"))
                    {
                        sign = "-";
                    }
                    else if (Math.Sign(Convert.ToDecimal(func)) > 0)
                    {
                        sign = "+";
                    }

                    // Searches only after the first number, so a leading sign of that number is
                    // not taken as the operator.
                    intIndex = expr.IndexOf(sign, prevExpr.Length) + 1;
                    intLen = prevExpr.Length + func.Length;
                    func = Eval(GetNumFrom(intIndex + 1, expr), sign, prevExpr);
                    // j is still 1, so the replaced span always starts at the beginning and covers
                    // exactly the first two numbers; intLen counts the second number's sign too.
                    expr = expr.Substring(0, j - 1) + func + expr.Substring(intLen, expr.Length - intLen);
                    return expr;
                }
            }

            i = intIndex - 1;
            for (; i >= 1; i--)
            {
                prevExpr = expr.Substring(i - 1, 1);
                // Walks left from the operator, prepending each digit, separator or exponent
                // character to func until another character ends the left operand.
                if (prevExpr.ToCharArray()[0] >= '0' & prevExpr.ToCharArray()[0] <= ':' | prevExpr == " " | prevExpr == DecimalSeparator | prevExpr == "." | (prevExpr.ToLowerInvariant() == "e"))
                {
                    func = prevExpr + func;
                }
                else if ((prevExpr == "-" | prevExpr == "+") & i - 1 > 0)
                {
                    if (expr.Substring(i, 1) == "e")
                    {
                        func = prevExpr + func;
                    }
                    else
                    {
                        j = i + 1;
                        i = 1;
                    }
                }
                else
                {
                    // j becomes the 1-based start of the left operand and i = 1 ends the loop;
                    // text before j is kept, so "-5*2" keeps its leading "-" and becomes "-10".
                    j = i + 1;
                    i = 1;
                }
            }

            if (!string.IsNullOrEmpty(func))
            {
                if (sign == "!")
                {
                    if (Convert.ToDecimal(func) == Convert.ToDecimal(func))
                    {
                        // Replaces the operand and "!" with its factorial: "3!+1" becomes "6+1".
                        expr = expr.Substring(0, j - 1) + Fact(Convert.ToInt32(func)) + expr.Substring(intIndex, expr.Length - intIndex);
                        return expr;
                    }
                }
                else
                {
                    // intLen is the position just past the right operand, so the tail after it
                    // survives: for "2*7", intIndex 2 plus length 1 gives 3.
                    intLen = intIndex + (GetNumFrom(intIndex + 1, expr).Length);
                    func = Eval(GetNumFrom(intIndex + 1, expr), sign, func);
                    expr = expr.Substring(0, j - 1) + func + expr.Substring(intLen, expr.Length - intLen);
                    return expr;
                }
            }
            else
            {
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads a number starting at 1-based pos: digits and separators, a sign only as its first
        /// character, and after an "e" a recursively read exponent written as "E". GetNumFrom(2,
        /// "3+4") gives "+4"; a pos past the end gives an empty string.
        /// </summary>
        private static string GetNumFrom(int pos, string expr)
        {
            int i = 0;
            string numFrom = null;
            string chr = null;
            numFrom = string.Empty;

            if (pos <= expr.Length)
            {
                i = pos;
                for (; i <= expr.Length; i++)
                {
                    chr = expr.Substring(i - 1, 1);

                    if (chr.ToCharArray()[0] >= '0' & chr.ToCharArray()[0] <= ':' | chr == " " | chr == DecimalSeparator | chr == "." | ((chr == "-" | chr == "+") & string.IsNullOrEmpty(numFrom)))
                    {
                        numFrom = numFrom + chr;
                    }
                    else
                    {
                        if (chr.ToLowerInvariant() == "e")
                        {
                            numFrom = numFrom + "E" + GetNumFrom(i + 1, expr);
                            i = expr.Length;
                        }

                        i = expr.Length;
                    }
                }

                return numFrom;
            }

            return string.Empty;
        }

        /// <summary>
        /// Applies sign with prevExpr as the left operand and temp as the right, in decimal except
        /// ^, which goes through double Math.Pow; an unknown sign gives an empty string.
        /// </summary>
        private static string Eval(string temp, string sign, string prevExpr)
        {
            string func = string.Empty;
            switch (sign)
            {
            case "+":
                func = Convert.ToString(Convert.ToDecimal(prevExpr) + Convert.ToDecimal(temp));
                break;
            case "-":
                func = Convert.ToString(Convert.ToDecimal(prevExpr) - Convert.ToDecimal(temp));
                break;
            case "*":
                func = Convert.ToString(Convert.ToDecimal(prevExpr) * Convert.ToDecimal(temp));
                break;
            case "/":
                func = Convert.ToString(Convert.ToDecimal(prevExpr) / Convert.ToDecimal(temp));
                break;
            case "^":
                func = Convert.ToString(Math.Pow(Convert.ToDouble(prevExpr), Convert.ToDouble(temp)));
                break;
            default:
                func = string.Empty;
                break;
            }

            return func;
        }

        /// <summary>
        /// Multiplies 1 through num, so 4 gives 24 and 0 or a negative num gives 1; 28 or more
        /// exceeds the decimal range and throws OverflowException.
        /// </summary>
        private static decimal Fact(int num)
        {
            decimal result = 0.0m;
            result = 1;
            for (int i = 1; i <= num; i++)
            {
                result *= i;
            }

            return result;
        }
    }
}
