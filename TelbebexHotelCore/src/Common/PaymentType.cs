namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Kind of an operation payment.
    /// </summary>
    public enum PaymentType
    {
        Payment = 0,

        Outcoming,

        Personal,

        /// <summary>
        /// A payment of no other kind; the payments report leaves it out.
        /// </summary>
        Other,

        /// <summary>
        /// Money paid back; the payments report leaves it out.
        /// </summary>
        Refund,

        /// <summary>
        /// A prepayment taken by hand; a bill does not count it as paid.
        /// </summary>
        HandPrepayment
    }
}
