using Telbebex.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo
{
    /// <summary>
    /// A paid payment plan, or a part of one, with the VAT group it is paid under.
    /// </summary>
    public interface IExtendedPaymentPlan : IPaymentPlan
    {
        IVatGroup VatGroup { get; set; }
    }
}
