using System.Collections.Generic;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;

namespace Telbebex.Hotel.Core.Interfaces.Services.ExternalServices
{
    /// <summary>
    /// Turns online bookings into what their reservations are made of: options, customers and
    /// rooms.
    /// </summary>
    public interface IQuendooHelperService
    {
        /// <summary>
        /// Gets what the reservation of the booking item is filled with.
        /// </summary>
        Task<IInitializeOperationOptionsExtended> GenerateOption(IBooking booking, IBookingItem bookingItem);

        /// <summary>
        /// Gets the customers of the booking item's guests, adding the ones not found.
        /// </summary>
        Task<IEnumerable<ICustomer>> SetCustomers(IBookingItem bookingItem);

        /// <summary>
        /// Gets the customer of the booking's client, adding it when not found, with the client's
        /// name, email, phone and nationality.
        /// </summary>
        Task<ICustomer> SetTitular(IClient client);

        /// <summary>
        /// Gets the first room of the type in the location free for the booking's dates and not
        /// among the used rooms, or null.
        /// </summary>
        Task<IRoom> SetRoom(IRoomExtendedType roomExtendedType, IBooking booking, ILocation location, IOperation operation = null, IList<IRoom> usedRooms = null);

        /// <summary>
        /// Gets the first of the rooms free for the booking's dates, or null.
        /// </summary>
        Task<IRoom> SetRoom(IBookingItem bookingItem, IBooking booking, IEnumerable<IRoom> rooms, IOperation operation = null);

        /// <summary>
        /// Takes out of the waiting Quendoo bookings those that have been made into reservations.
        /// </summary>
        Task UpdateQuendooReservations();

        /// <summary>
        /// Updates the customer's name, phone and email from the client.
        /// </summary>
        Task<ICustomer> UpdateCustomerData(ICustomer customer, IClient client);

        /// <summary>
        /// Updates the customer's name and age from the guest.
        /// </summary>
        Task<ICustomer> UpdateCustomerData(ICustomer customer, IGuest client);
    }
}
