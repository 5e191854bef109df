/*
 * Lists the kinds of price rule operation, each with a display resource key.
 */
namespace Telbebex.Core.Common
{
    public enum PriceRuleOperationType
    {
        [DisplayString(ResourceKey = "strPriceRuleOperationTypeString")]
        String = 0,
        [DisplayString(ResourceKey = "strPriceRuleOperationTypeValue")]
        Value = 1,
        [DisplayString(ResourceKey = "strPriceRuleOperationTypeCondition")]
        Condition = 2,
        [DisplayString(ResourceKey = "strPriceRuleOperationTypeDateTime")]
        DateTime = 3,
        /// <summary>
        /// Declaration order differs from numeric order: DayOfWeek is 5 and List is 4, so sorting
        /// by value puts List first.
        /// </summary>
        [DisplayString(ResourceKey = "strPriceRuleOperationTypeDayOfWeek")]
        DayOfWeek = 5,
        [DisplayString(ResourceKey = "strPriceRuleOperationTypeList")]
        List = 4,
        [DisplayString(ResourceKey = "strPriceRuleOperationTypePeriod")]
        Period = 6,
        /// <summary>
        /// Period_Rev uses the same resource key as Period, so both show the same label.
        /// </summary>
        [DisplayString(ResourceKey = "strPriceRuleOperationTypePeriod")]
        Period_Rev = 7
    }
}
