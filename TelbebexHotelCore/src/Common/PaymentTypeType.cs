namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// How a payment is made. Cash is the default, so a missing or unknown method reads as cash.
    /// </summary>
    public enum PaymentTypeType
    {
        Cash = 0,

        Card,

        BankTransfer,

        VirtualCard,

        Voucher,

        /// <summary>
        /// A payment made as a prepayment; the payments report reads prepayments on their own.
        /// </summary>
        Prepayment
    }
}
