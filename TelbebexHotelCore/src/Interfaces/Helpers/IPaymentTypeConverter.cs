using Telbebex.Hotel.Core.Common;

namespace Telbebex.Hotel.Core.Interfaces.Helpers
{
    /// <summary>
    /// Converts the payment method names the channel managers send into payment types.
    /// </summary>
    public interface IPaymentTypeConverter
    {
        PaymentTypeType GetPaymentType(string type);
    }
}
