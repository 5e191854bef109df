using Telbebex.Hotel.Core.Interfaces;

namespace Telbebex.Hotel.Core.Helpers
{
    /// <summary>
    /// An amount owed under one VAT group.
    /// </summary>
    public class AmountByVatGroup : IAmountByVatGroup
    {
        public int VatGroupId { get; set; }

        public decimal Amount { get; set; }
    }
}
