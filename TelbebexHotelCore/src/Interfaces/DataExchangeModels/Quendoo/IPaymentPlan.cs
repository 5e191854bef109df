using System;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// A payment planned or made for a booking.
    /// </summary>
    public interface IPaymentPlan
    {
        int PaymentId { get; set; }

        int Position { get; set; }

        decimal Amount { get; set; }

        string Currency { get; set; }

        DateTime DueDate { get; set; }

        int? PaymentMethodId { get; set; }

        string PaymentMethodType { get; set; }

        /// <summary>
        /// Gets or sets when the payment was made; null while it is not paid.
        /// </summary>
        DateTime? PaidDate { get; set; }
    }
}
