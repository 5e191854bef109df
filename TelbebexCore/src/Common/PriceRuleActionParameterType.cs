/*
 * Lists the kinds of parameter a price rule action can take, each with a display resource key,
 * numbered explicitly 0 to 7.
 */
namespace Telbebex.Core.Common
{
    public enum PriceRuleActionParameterType
    {
        [DisplayString(ResourceKey = "strPriceRuleActionParameterTypeString")]
        String = 0,
        [DisplayString(ResourceKey = "strPriceRuleActionParameterTypeValue")]
        Value = 1,
        [DisplayString(ResourceKey = "strPriceRuleActionParameterTypeCondition")]
        Condition = 2,
        /// <summary>
        /// List is 3 here but 4 in PriceRuleOperationType, so values cannot be cast between the two
        /// enums.
        /// </summary>
        [DisplayString(ResourceKey = "strPriceRuleActionParameterTypeList")]
        List = 3,
        [DisplayString(ResourceKey = "strPriceRuleActionParameterTypeFile")]
        File = 4,
        [DisplayString(ResourceKey = "strPriceRuleActionParameterTypeEmail")]
        Email = 5,
        [DisplayString(ResourceKey = "strPriceRuleActionParameterTypeMultistring")]
        Multistring = 6,
        /// <summary>
        /// DayOfWeek is 7 here but 5 in PriceRuleOperationType; only String, Value and Condition
        /// share numbers across both enums.
        /// </summary>
        [DisplayString(ResourceKey = "strPriceRuleActionParameterTypeDayOfWeek")]
        DayOfWeek = 7
    }
}
