/*
 * Maps one entry of a reservation's payments array into IPaymentDTO: state, id, amount and
 * currency, plus an exchanged amount with its currency and rate, and the payment method. PaidAt is
 * the only nullable date, so a missing or null paid_at stays null instead of becoming
 * DateTime.MinValue.
 */
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.HotelRunner;
using Newtonsoft.Json;
using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects.HotelRunner
{
    public class PaymentDTO : IPaymentDTO
    {
        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("exchanged_amount")]
        public decimal ExchangedAmount { get; set; }

        [JsonProperty("exchange_currency")]
        public string ExchangeCurrency { get; set; }

        /// <summary>
        /// The non-nullable decimals here read a missing key as 0, but Newtonsoft.Json fails
        /// deserialization on an explicit JSON null for them.
        /// </summary>
        [JsonProperty("exchange_rate")]
        public decimal ExchangeRate { get; set; }

        [JsonProperty("paid_at")]
        public DateTime? PaidAt { get; set; }

        [JsonProperty("payment_method_name")]
        public string PaymentMethodName { get; set; }

        [JsonProperty("payment_method")]
        public string PaymentMethod { get; set; }
    }
}
