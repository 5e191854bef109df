namespace Telbebex.Hotel.Core.Interfaces
{
    /// <summary>
    /// An amount owed under one VAT group.
    /// </summary>
    public interface IAmountByVatGroup
    {
        int VatGroupId { get; set; }

        decimal Amount { get; set; }
    }
}
