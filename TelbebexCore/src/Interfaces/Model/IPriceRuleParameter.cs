/*
 * A named value attached to a price rule, tied both by the PriceRuleId key and by the PriceRule
 * reference; RemovePriceRuleParameters deletes these.
 */
namespace Telbebex.Core.Interfaces.Model
{
    /// <summary>
    /// PriceRuleParameter entity class.
    /// </summary>
    public interface IPriceRuleParameter
    {
        int PriceRuleId
        {
            get;
            set;
        }

        IPriceRule PriceRule
        {
            get;
            set;
        }

        string Identifier
        {
            get;
            set;
        }

        string Value
        {
            get;
            set;
        }
    }
}
