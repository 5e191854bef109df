using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Desktop.Modules.WebApi.Interfaces;
using Unity;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Telbebex.Hotel.Desktop.Modules.WebApi.Services
{
    /// <summary>
    /// Service for managing external reservations
    /// </summary>
    public class ReservationsService : IReservationsService
    {
        private readonly IUnityContainer _container;

        private readonly IQuendooReservationService _quendooReservationService;
        private readonly IHotelRunnerReservationService _hotelRunnerReservationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReservationsService"/> class.
        /// </summary>
        /// <param name="container">Dependency injection container</param>
        /// <param name="quendooReservationService">A service for fetching external reservations</param>
        /// <param name="hotelRunnerReservationService">The hotel runner reservation service.</param>
        public ReservationsService(IUnityContainer container, IQuendooReservationService quendooReservationService, IHotelRunnerReservationService hotelRunnerReservationService)
        {
            _container = container;
            // The services are resolved from the container, so the instances passed to the
            // constructor are not the ones that get used.
            _quendooReservationService = _container.Resolve<IQuendooReservationService>();
            _hotelRunnerReservationService = _container.Resolve<IHotelRunnerReservationService>();
        }

        /// <summary>
        /// Generate a reservation if it hasn't already been made
        /// </summary>
        /// <param name="bookingId"></param>
        /// <returns>Task</returns>
        public async Task<Tuple<bool, string>> GenerateReservationAction(int bookingId)
        {
            // The booking is skipped if the reservations for this booking id are already in the
            // database.
            if (_container.Resolve<IOperationsDatabaseService>().CheckIfAllReservationHasBeenMade(bookingId))
            {
                return new Tuple<bool, string>(false, "strQuendooReservationAlreadyMade");
            }

            // The booking is looked up in the bookings already loaded by both channels; a booking
            // that neither channel has loaded is reported as not found.
            var bookingToClone = _quendooReservationService.Bookings.Union(_hotelRunnerReservationService.Bookings)
                .FirstOrDefault(p => p.BookingId == bookingId);

            if (bookingToClone is null)
            {
                return new Tuple<bool, string>(false, "BookingNotFound");
            }

            // A booking with LastModifiedDate set is saved by the HotelRunner service; any other
            // booking is saved by the Quendoo service.
            if (bookingToClone.LastModifiedDate != null)
                return await _hotelRunnerReservationService.SaveOnlineReservation(bookingToClone);  
            
            return await _quendooReservationService.SaveOnlineReservation(bookingToClone);
        }
    }
}
