using System;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Model;
using Unity;

namespace Telbebex.Hotel.Core.Interfaces.Helpers
{
    /// <summary>
    /// Opens the reservation windows for online bookings; each calls back with the operation once
    /// it is saved.
    /// </summary>
    public interface IReservationGenerator
    {
        /// <summary>
        /// Opens a new reservation in the room, filled from the options.
        /// </summary>
        Task GenerateReservation(IUnityContainer container, IInitializeOperationOptionsExtended options, IRoom room, Func<IOperation, Task> onReservationComplete);

        /// <summary>
        /// Opens a new group reservation filled from the booking.
        /// </summary>
        Task GenerateGroupReservation(IUnityContainer container, IBooking booking, Func<IOperation, Task> onReservationComplete);

        /// <summary>
        /// Opens the reservation to check it against the changed booking.
        /// </summary>
        Task OpenToVerifyExternalEdit(IUnityContainer container, IOperation operation, IBooking booking, Func<IOperation, Task> onReservationComplete);

        /// <summary>
        /// Opens the group reservation to check it against the changed booking.
        /// </summary>
        Task OpenToVerifyExternalEdit(IUnityContainer container, IOperationGroup operationGroup, IBooking booking, Func<IOperation, Task> onReservationComplete);
    }
}
