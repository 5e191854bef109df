using Telbebex.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects
{
    /// <summary>
    /// Represents data transfer object for payment plan
    /// </summary>
    public class ExtendedPaymentPlanDTO : PaymentPlanDTO, IExtendedPaymentPlan
    {
        /// <summary>
        /// Gets or sets VAT group
        /// </summary>
        public IVatGroup VatGroup { get; set; }
    }
}
