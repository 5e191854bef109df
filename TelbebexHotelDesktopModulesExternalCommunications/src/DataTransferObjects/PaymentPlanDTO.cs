using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Newtonsoft.Json;
using System;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for payment plan
    /// </summary>
    public class PaymentPlanDTO : IPaymentPlan
    {
        /// <summary>
        /// Gets or sets payment identifier
        /// </summary>
        [JsonProperty("id")]
        public int PaymentId { get; set; }

        /// <summary>
        /// Gets or sets position
        /// </summary>
        [JsonProperty("position")]
        public int Position { get; set; }

        /// <summary>
        /// Gets or sets payment amount
        /// </summary>
        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets currency
        /// </summary>
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets due date
        /// </summary>
        [JsonProperty("due_date")]
        public DateTime DueDate { get; set; }

        /// <summary>
        /// Gets or sets payment method identifier
        /// </summary>
        [JsonProperty("payment_method_id")]
        public int? PaymentMethodId { get; set; }

        /// <summary>
        /// Gets or sets payment method type
        /// </summary>
        [JsonProperty("payment_method_type")]
        public string PaymentMethodType { get; set; }

        /// <summary>
        /// Gets or sets payment paid date
        /// </summary>
        [JsonProperty("paid_date")]
        public DateTime? PaidDate { get; set; }
    }
}
