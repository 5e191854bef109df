using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;

namespace Telbebex.Hotel.Core.Interfaces.Helpers
{
    /// <summary>
    /// Splits the paid payment plans of a booking by the VAT groups of what the booking buys.
    /// </summary>
    public interface IPaymentPlansCalculatorService
    {
        /// <summary>
        /// Gets the paid payment plans of the booking, split so that each carries one VAT group;
        /// null for a null booking.
        /// </summary>
        Task<IEnumerable<IExtendedPaymentPlan>> GetExtendedPaymentPlansSeparatedByBookingVatGroupAmounts(IBooking booking);
    }
}
