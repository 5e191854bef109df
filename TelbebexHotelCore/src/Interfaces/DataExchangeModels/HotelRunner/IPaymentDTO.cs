/*
 * Declares one payment on a HotelRunner reservation: its state and id, the amount in its own
 * currency with the exchanged amount, currency and rate, and when and how it was paid.
 */
using System;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner
{
    /// <summary>
    /// A payment recorded on a HotelRunner reservation.
    /// </summary>
    public interface IPaymentDTO
    {
        string State { get; set; }

        int Id { get; set; }

        decimal Amount { get; set; }

        string Currency { get; set; }

        decimal ExchangedAmount { get; set; }

        string ExchangeCurrency { get; set; }

        decimal ExchangeRate { get; set; }

        DateTime? PaidAt { get; set; }

        string PaymentMethodName { get; set; }

        string PaymentMethod { get; set; }
    }
}
