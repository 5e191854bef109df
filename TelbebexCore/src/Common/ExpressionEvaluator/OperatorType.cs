/*
 * Enumerates the token kinds an expression can contain: arithmetic, comparison and logical
 * operators, parentheses, commas, conditionals and function calls.
 */
namespace Telbebex.Core.Common.ExpressionEvaluator
{
    /// <summary>
    /// Every member has an explicit number from 0 to 19, so reordering the members does not change
    /// their values.
    /// </summary>
    public enum OperatorType
    {
        /// <summary>
        /// None marks a token that is not an operator, and ExpressionItem.IsOperator is false only
        /// for it.
        /// </summary>
        [DisplayString(ResourceKey = "strOperatorTypeNone")]
        None = 0,
        [DisplayString(ResourceKey = "strOperatorTypePlus")]
        Plus = 1,
        [DisplayString(ResourceKey = "strOperatorTypeMinus")]
        Minus = 2,
        [DisplayString(ResourceKey = "strOperatorTypeMultiply")]
        Multiply = 3,
        [DisplayString(ResourceKey = "strOperatorTypeDivide")]
        Divide = 4,
        [DisplayString(ResourceKey = "strOperatorTypePercent")]
        Percent = 5,
        [DisplayString(ResourceKey = "strOperatorTypeGreater")]
        Greater = 6,
        [DisplayString(ResourceKey = "strOperatorTypeGreaterAndEqual")]
        GreaterAndEqual = 7,
        [DisplayString(ResourceKey = "strOperatorTypeEqual")]
        Equal = 8,
        [DisplayString(ResourceKey = "strOperatorTypeLower")]
        Lower = 9,
        [DisplayString(ResourceKey = "strOperatorTypeLowerAndEqual")]
        LowerAndEqual = 10,
        [DisplayString(ResourceKey = "strOperatorTypeNotEqual")]
        NotEqual = 11,
        [DisplayString(ResourceKey = "strOperatorTypeAnd")]
        And = 12,
        [DisplayString(ResourceKey = "strOperatorTypeOr")]
        Or = 13,
        [DisplayString(ResourceKey = "strOperatorTypeNot")]
        Not = 14,
        /// <summary>
        /// IfThenElse, Comma and Function have no display string, unlike every other member, so
        /// nothing gives them a localized label.
        /// </summary>
        IfThenElse = 15,
        [DisplayString(ResourceKey = "strOperatorTypeOpenParenthesis")]
        OpenParenthesis = 16,
        [DisplayString(ResourceKey = "strOperatorTypeCloseParenthesis")]
        CloseParenthesis = 17,
        Comma = 18,
        Function = 19
    }
}
