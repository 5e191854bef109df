using System;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Model
{
    /// <summary>
    /// A payment against a charge of an operation account.
    /// </summary>
    public interface IOperationPayment
    {
        IStatus Status { get; set; }

        int StatusId { get; set; }

        DateTime Date { get; set; }

        decimal Amount { get; set; }

        /// <summary>
        /// 1 for money received, -1 for money paid back; the paid sum is Amount times Sign.
        /// </summary>
        int Sign { get; set; }

        decimal Rate { get; set; }

        ICurrency Currency { get; set; }

        PaymentTypeType Type { get; set; }

        PaymentType PaymentType { get; set; }

        IOperationAccountDetail OperationAccountDetail { get; set; }

        bool IsVoid { get; set; }
    }
}
