using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// An advance payment on an operation.
    /// </summary>
    public interface IPrepayment
    {
        decimal Amount { get; set; }

        IPaymentDocument PaymentDocument { get; set; }

        ICollection<IOperationPayment> OperationPayments { get; set; }
    }
}
