/*
 * Names the three parts of a conditional expression, numbered 0 to 2.
 */
namespace Telbebex.Core.Common.ExpressionEvaluator
{
    public enum IfThenElseType
    {
        If = 0,
        Then = 1,
        Else = 2
    }
}
