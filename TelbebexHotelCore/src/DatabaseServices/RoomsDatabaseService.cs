/*
 * Reads rooms from the data context and decides whether a room is free for a period by checking
 * the operations booked in it. Rooms are looked up by main object id or by operation item id.
 * ChangeRoomStatus writes the status and then saves the context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// The rooms, their statuses and whether they are free for a stay.
    /// </summary>
    public class RoomsDatabaseService : DatabaseServiceBase, IRoomsDatabaseService
    {
        public RoomsDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        public async Task<IEnumerable<IRoom>> GetAllRoomsAsync(CancellationToken cancellationToken = default)
        {
            return await this.Context.Set<Room>().ToListAsync(cancellationToken);
        }

        public async Task<IRoom> GetRoomByMainObjectId(int mainObjectId)
        {
            // Returns null when no room has the id. There is no ordering, so duplicates resolve in
            // database order.
            return await this.Context.Set<Room>().FirstOrDefaultAsync(r => r.MainObjectId == mainObjectId);
        }

        /// <summary>
        /// Gives <see cref="RoomAvailabilityType.Booked"/> when a stay of another operation in the
        /// room, not cancelled, overlaps the period. A stay that ends on the day the other begins
        /// does not overlap it.
        /// </summary>
        public async Task<RoomAvailabilityType> CanAccomodateOnConcreteOperationItemAsync(IOperation operation, IRoom room, DateTime fromDate, DateTime toDate)
        {
            // The room must not be null, because it is dereferenced here.
            int roomId = room.OperationItemId;
            // A null argument, or one that is not an Operation, gives 0. Otherwise the operation's
            // own stay is excluded, so it never blocks itself.
            int ownId = (operation as Operation)?.OperationId ?? 0;
            // The enum is cast to int before the query so the comparison inside it uses a plain
            // int value.
            int cancelled = (int)OperationStateType.Deleted;
            // The overlap test is strict at both ends. For example, a stay from day 1 to day 5
            // against a query from day 5 to day 8: 1 < 8 holds, but 5 > 5 fails, so the room is
            // not booked. Operations with no state count as blocking.
            bool booked = await this.Context.Set<Operation>().AnyAsync(o => o.OperationItemId == roomId && o.OperationId != ownId
                && o.FromDate < toDate && o.ToDate > fromDate && (o.State == null || o.State.Identifier != cancelled));
            return booked ? RoomAvailabilityType.Booked : RoomAvailabilityType.Available;
        }

        /// <summary>
        /// Sets the room's statuses and saves them.
        /// </summary>
        public void ChangeRoomStatus(IRoom room, RoomStatusTypes roomStatus)
        {
            room.RoomStatus = roomStatus;
            // SaveChanges writes every pending change in the context, not only this room's status.
            this.SaveChanges();
        }

        public IEnumerable<IRoom> GetAllRooms()
        {
            return this.Context.Set<Room>().ToList();
        }

        public IRoom GetRoomByOperationItemId(int operationItemId)
        {
            // Returns null when no room has the operation item id.
            return this.Context.Set<Room>().FirstOrDefault(r => r.OperationItemId == operationItemId);
        }

        public async Task<IEnumerable<IRoom>> GetAllRoomsByTypeAndLocation(IRoomExtendedType roomExtendedType, ILocation location)
        {
            // Both arguments must be non-null. Their values are read before the query is built.
            int typeIdentifier = roomExtendedType.Identifier;
            int locationId = location.LocationId;
            // Rooms with a missing link in the item, schema and type chain are left out of the
            // results instead of causing a failure.
            return await this.Context.Set<Room>()
                .Where(r => r.LocationId == locationId && r.ServiceAndItem != null && r.ServiceAndItem.RoomTypeSchema != null
                    && r.ServiceAndItem.RoomTypeSchema.RoomExtendedType != null && r.ServiceAndItem.RoomTypeSchema.RoomExtendedType.Identifier == typeIdentifier)
                .ToListAsync();
        }

        public async Task<IRoom> GetCurrentRoomAsync(IRoom room)
        {
            if (room == null)
            {
                // A null room gives null.
                return null;
            }

            int roomId = room.OperationItemId;
            // Re-reads the room by operation item id in this service's context, so the caller gets
            // this context's instance, or null if there is none.
            return await this.Context.Set<Room>().FirstOrDefaultAsync(r => r.OperationItemId == roomId);
        }
    }
}
