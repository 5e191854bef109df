using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// The document a prepayment was paid with.
    /// </summary>
    public interface IPaymentDocument
    {
        PaymentTypeType PaymentType { get; set; }
    }
}
