/*
 * Named parameter value that belongs to one price rule through PriceRuleId and the PriceRule
 * navigation. The interface accessor maps onto the concrete PriceRule, so assigning any other
 * IPriceRule implementation stores null.
 */
namespace Telbebex.Core.Models
{
    using IModel = Telbebex.Core.Interfaces.Model;

    public class PriceRuleParameter : IModel.IPriceRuleParameter
    {
        public int PriceRuleParameterId { get; set; }

        public string Identifier { get; set; }

        public string Value { get; set; }

        public int PriceRuleId { get; set; }

        public virtual PriceRule PriceRule { get; set; }

        IModel.IPriceRule IModel.IPriceRuleParameter.PriceRule
        {
            get
            {
                return this.PriceRule;
            }

            set
            {
                this.PriceRule = value as PriceRule;
            }
        }
    }
}
