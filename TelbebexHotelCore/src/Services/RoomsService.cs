using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;

namespace Telbebex.Hotel.Core.Services
{
    /// <summary>
    /// Rooms domain service: room statuses and which rooms are free for a stay.
    /// </summary>
    public class RoomsService : IRoomsService
    {
        /// <summary>
        /// The cleaning statuses; a room has one of them at a time.
        /// </summary>
        private const RoomStatusTypes CleaningStatuses = RoomStatusTypes.NeedsCleaning | RoomStatusTypes.Undone;

        /// <summary>
        /// The states of the operations that no longer hold their rooms.
        /// </summary>
        private static readonly int[] ReleasingStates = { (int)OperationStateType.Deleted, (int)OperationStateType.CheckedOut, (int)OperationStateType.OwnerCheckout };

        private readonly IDataContext context;

        public RoomsService(IDataContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// <see cref="IRoomsService.AddStatus"/>: a cleaning status takes the place of the other
        /// one; the other statuses are added to the current ones.
        /// </summary>
        public RoomStatusTypes AddStatus(RoomStatusTypes currentStatus, RoomStatusTypes status)
        {
            if ((status & CleaningStatuses) != 0)
            {
                currentStatus &= ~CleaningStatuses;
            }

            return currentStatus | status;
        }

        /// <summary>
        /// <see cref="IRoomsService.GetAvailableRooms"/>
        /// </summary>
        public Task<IEnumerable<IRoom>> GetAvailableRooms(DateTime fromDate, DateTime toDate, int operationId = 0, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var busyRoomIds = this.GetOccupyingOperations(this.context.Set<Operation>(), fromDate, toDate, o => operationId <= 0 || o.MainObjectId != operationId)
                .Select(o => o.OperationItemId).ToList();
            IEnumerable<IRoom> rooms = this.context.Set<Room>().ToList().Where(r => !busyRoomIds.Contains(r.OperationItemId)).ToList();
            return Task.FromResult(rooms);
        }

        /// <summary>
        /// <see cref="IRoomsService.AnyAvailableRoomsByType"/>: the room type is the room type
        /// schema of the item's service and item.
        /// </summary>
        public async Task<bool> AnyAvailableRoomsByType(IOperationItem operationItem, DateTime fromDate, DateTime toDate)
        {
            int? roomTypeId = GetRoomTypeId(this.context, operationItem);
            var serviceAndItemIds = this.context.Set<ServiceAndItem>().Where(s => s.RoomTypeSchemaId == roomTypeId).Select(s => s.ServiceAndItemId).ToList();
            var rooms = await this.GetAvailableRooms(fromDate, toDate);
            return rooms.Any(r => serviceAndItemIds.Contains(((Room)r).ServiceAndItemId ?? 0));
        }

        /// <summary>
        /// <see cref="IRoomsService.IsRoomAvailableAsync"/>
        /// </summary>
        public Task<RoomAvailabilityType> IsRoomAvailableAsync(IOperation operation, IRoom room, DateTime fromDate, DateTime toDate)
        {
            int roomId = room.OperationItemId;
            bool booked = this.GetOccupyingOperations(this.context.Set<Operation>().Where(o => o.OperationItemId == roomId), fromDate, toDate,
                o => operation == null || o.MainObjectId != operation.MainObjectId).Any();
            return Task.FromResult(booked ? RoomAvailabilityType.Booked : RoomAvailabilityType.Available);
        }

        /// <summary>
        /// Gets the room type schema id of the item's service and item.
        /// </summary>
        internal static int? GetRoomTypeId(IDataContext context, IOperationItem operationItem)
        {
            int? serviceAndItemId = operationItem?.ServiceAndItem?.ServiceAndItemId ?? (operationItem as OperationItem)?.ServiceAndItemId;
            return context.Set<ServiceAndItem>().Where(s => s.ServiceAndItemId == serviceAndItemId).Select(s => s.RoomTypeSchemaId).FirstOrDefault();
        }

        /// <summary>
        /// Gets the operations of the source that hold their rooms on a night of the period: those
        /// whose nights (from the arrival day up to the day before departure) meet the period's nights.
        /// </summary>
        private List<Operation> GetOccupyingOperations(IQueryable<Operation> operations, DateTime fromDate, DateTime toDate, Func<Operation, bool> counted)
        {
            return operations
                .Where(o => o.FromDate < toDate && o.ToDate > fromDate)
                .ToList()
                .Where(o => o.FromDate.Date < toDate.Date && o.ToDate.Date > fromDate.Date
                    && (o.State == null || !ReleasingStates.Contains(o.State.Identifier)) && counted(o))
                .ToList();
        }
    }
}
