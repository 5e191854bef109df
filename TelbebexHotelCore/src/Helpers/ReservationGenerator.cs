using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.Helpers
{
    /// <summary>
    /// Makes the reservations of online bookings without the reservation windows, which belong to
    /// a module this program does not hold: a new reservation is made through the operations
    /// service, an edited one is revised from the booking as the channel polls revise it. Each
    /// calls back with the saved operation.
    /// </summary>
    public class ReservationGenerator : IReservationGenerator
    {
        /// <summary>
        /// <see cref="IReservationGenerator.GenerateReservation"/>: the guests of the options stay
        /// in the room; the titular, pricelist, package, reservation data and booking ids of the
        /// options go on the reservation.
        /// </summary>
        public async Task GenerateReservation(IUnityContainer container, IInitializeOperationOptionsExtended options, IRoom room, Func<IOperation, Task> onReservationComplete)
        {
            IEnumerable<ICustomer> customers = options.Customers?.Any() == true ? options.Customers : new[] { options.Titular };
            var operation = (Operation)await container.Resolve<IOperationsServices>().MakeReservation(
                room, customers, options.FromDate, options.ToDate, options.OperationType, options.TotalAmount ?? 0m);

            Reservation reservation = operation.Reservation;
            reservation.PersonName = options.Titular?.Name ?? reservation.PersonName;
            reservation.AdditionalInfo = options.AdditionalInfo;
            reservation.Reference = options.Reference;
            reservation.BookingId = options.BookingId;
            reservation.BookingItemId = options.BookingItemId;
            reservation.RevisionId = options.RevisionId;
            reservation.LastModifiedDate = options.LastModifiedDate;
            OperationAccount main = operation.Accounts.First(a => a.OperationAccountType == OperationAccountType.Room);
            main.Customer = options.Titular as Customer ?? main.Customer;
            main.CustomerId = main.Customer?.CustomerId;
            foreach (OperationAccount account in operation.Accounts)
            {
                account.Pricelist = options.Pricelist as Pricelist ?? account.Pricelist;
                account.PricelistId = account.Pricelist?.PricelistId;
                account.Package = options.Package as Package;
                account.PackageId = account.Package?.PackageId;
            }

            await container.Resolve<IDataContext>().SaveChangesAsync();
            await onReservationComplete(operation);
        }

        /// <summary>
        /// <see cref="IReservationGenerator.GenerateGroupReservation"/>: each room of the booking
        /// gets its reservation in a free room of its type, from the options its channel makes.
        /// </summary>
        public async Task GenerateGroupReservation(IUnityContainer container, IBooking booking, Func<IOperation, Task> onReservationComplete)
        {
            List<IRoom> rooms = (await container.Resolve<IRoomsDatabaseService>().GetAllRoomsAsync()).ToList();
            foreach (IBookingItem bookingItem in booking.BookingItems.Where(i => i.Quantity != 0))
            {
                var roomsOfType = rooms.Where(r => r.ServiceAndItem?.RoomTypeSchema?.RoomExtendedType?.Identifier == bookingItem.RoomExtendedTypeIdentifier).ToList();
                IRoom room;
                IInitializeOperationOptionsExtended options;
                if (booking.Type == OnlineReservationType.HotelRunner)
                {
                    var service = container.Resolve<IHotelRunnerReservationService>();
                    room = await service.SetRoom(bookingItem, booking, roomsOfType);
                    options = room == null ? null : await service.GenerateOption(booking, bookingItem, room.Location);
                }
                else
                {
                    var service = container.Resolve<IQuendooHelperService>();
                    room = await service.SetRoom(bookingItem, booking, roomsOfType);
                    options = await service.GenerateOption(booking, bookingItem);
                }

                if (room == null)
                {
                    return;
                }

                rooms.Remove(room);
                await this.GenerateReservation(container, options, room, onReservationComplete);
            }
        }

        /// <summary>
        /// <see cref="IReservationGenerator.OpenToVerifyExternalEdit(IUnityContainer, IOperation, IBooking, Func{IOperation, Task})"/>
        /// </summary>
        public async Task OpenToVerifyExternalEdit(IUnityContainer container, IOperation operation, IBooking booking, Func<IOperation, Task> onReservationComplete)
        {
            await this.Revise(container, new List<IOperation> { operation }, booking);
            await onReservationComplete(operation);
        }

        /// <summary>
        /// <see cref="IReservationGenerator.OpenToVerifyExternalEdit(IUnityContainer, IOperationGroup, IBooking, Func{IOperation, Task})"/>
        /// </summary>
        public async Task OpenToVerifyExternalEdit(IUnityContainer container, IOperationGroup operationGroup, IBooking booking, Func<IOperation, Task> onReservationComplete)
        {
            int groupId = ((OperationGroup)operationGroup).OperationGroupId;
            List<IOperation> operations = container.Resolve<IDataContext>().Set<Operation>().Where(o => o.OperationGroupId == groupId).ToList<IOperation>();
            await this.Revise(container, operations, booking);
            await onReservationComplete(operations.First());
        }

        /// <summary>
        /// Revises the operations from the booking in the state its channel gives its status.
        /// </summary>
        private Task Revise(IUnityContainer container, List<IOperation> operations, IBooking booking)
        {
            var converter = container.Resolve<IStatusConverter>();
            OperationStateType status = booking.Type == OnlineReservationType.HotelRunner
                ? converter.GetHRRevisionStatus(booking.Status)
                : converter.GetRevisionStatus(booking.Status);
            return container.Resolve<IOperationsDatabaseService>().ReviseOperations(operations, booking, status);
        }
    }
}
