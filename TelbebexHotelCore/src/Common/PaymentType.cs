namespace Telbebex.Hotel.Core.Common
{
    /// <summary>
    /// Kind of an operation payment.
    /// </summary>
    public enum PaymentType
    {
        Payment = 0,

        Outcoming,

        Personal
    }
}
