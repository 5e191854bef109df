using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Helpers
{
    /// <summary>
    /// Maps an online booking to the reservation data the operations service makes a reservation
    /// from.
    /// </summary>
    public interface IOnlineReservationMapService
    {
        Task<IMobileReservationDTO> MapBookingToMobileReservationDto(IInitializeOperationOptionsExtended options, IRoom room, IBooking bookingId);
    }
}
