using System;
using System.Threading.Tasks;
using Telbebex.Hotel.Desktop.Modules.WebApi.Models;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces
{
    /// <summary>
    /// Represents an interface for operating with the ReservationsController
    /// </summary>
    public interface IReservationsService
    {
        /// <summary>
        /// Generates a reservation for the selected booking asynchronously
        /// </summary>
        /// <param name="bookingId">The id of the booking</param>
        /// <returns>A tuple where the first argument is a boolean and the second one is a metadata</returns>
        Task<Tuple<bool, string>> GenerateReservationAction(int bookingId);
    }
}
