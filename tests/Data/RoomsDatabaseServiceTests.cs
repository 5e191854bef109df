/*
 * Checks how the rooms service decides whether a room can take a stay. It seeds one room, a state
 * marked deleted and two operations on that room into the data context, then asks for availability
 * over several date ranges. The live operation's stay makes any range that shares a night with it
 * Booked. Ranges that only touch it stay Available, as do the operation being checked itself and
 * the dates of the operation in the deleted state.
 */
using System;
using System.Threading.Tasks;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;
using Xunit;
using OperationState = Telbebex.Hotel.Core.Models.OperationState;

namespace Telbebex.Tests.Data
{
    /// <summary>
    /// xUnit runs the tests of one named collection one at a time, so this test never starts its
    /// program while another test of the collection has one running.
    /// </summary>
    [Collection("Local configuration")]
    public class RoomsDatabaseServiceTests
    {
        [Fact]
        public async Task ARoomIsBookedOnlyByAnOverlappingStayOfAnotherOperation()
        {
            using (var program = new LocalProgram())
            {
                var context = program.Container.Resolve<IDataContext>();
                var room = new Room { OperationItemId = 100, MainObjectId = 100, Number = "101" };
                // The state counts as deleted through its Identifier, not its id; the second
                // operation below points at it, so that stay is left out of the check.
                var cancelled = new OperationState { OperationStateId = 107, Identifier = (int)OperationStateType.Deleted };
                var stay = new Operation { OperationId = 100, OperationItem = room, OperationItemId = 100, FromDate = new DateTime(2026, 3, 10), ToDate = new DateTime(2026, 3, 12) };
                context.Set<Room>().Add(room);
                context.Set<OperationState>().Add(cancelled);
                context.Set<Operation>().Add(stay);
                context.Set<Operation>().Add(new Operation { OperationId = 101, OperationItem = room, OperationItemId = 100, State = cancelled, OperationStateId = 107, FromDate = new DateTime(2026, 3, 20), ToDate = new DateTime(2026, 3, 22) });
                context.SaveChanges();
                var rooms = program.Container.Resolve<IRoomsDatabaseService>();

                // A null first argument excludes no operation. This range arrives a day into the
                // stored stay and leaves a day after it, so one night is shared and the room is
                // Booked; the next assertion checks the same from the front.
                Assert.Equal(RoomAvailabilityType.Booked, await rooms.CanAccomodateOnConcreteOperationItemAsync(null, room, new DateTime(2026, 3, 11), new DateTime(2026, 3, 13)));
                Assert.Equal(RoomAvailabilityType.Booked, await rooms.CanAccomodateOnConcreteOperationItemAsync(null, room, new DateTime(2026, 3, 9), new DateTime(2026, 3, 11)));
                // One leaves the day the other arrives: the stays touch, they don't overlap.
                Assert.Equal(RoomAvailabilityType.Available, await rooms.CanAccomodateOnConcreteOperationItemAsync(null, room, new DateTime(2026, 3, 12), new DateTime(2026, 3, 14)));
                Assert.Equal(RoomAvailabilityType.Available, await rooms.CanAccomodateOnConcreteOperationItemAsync(null, room, new DateTime(2026, 3, 8), new DateTime(2026, 3, 10)));
                // The operation's own stay and a cancelled one don't count.
                Assert.Equal(RoomAvailabilityType.Available, await rooms.CanAccomodateOnConcreteOperationItemAsync(stay, room, new DateTime(2026, 3, 11), new DateTime(2026, 3, 13)));
                // This range lies wholly inside the second operation's stay, so Available here
                // comes only from that operation's deleted state.
                Assert.Equal(RoomAvailabilityType.Available, await rooms.CanAccomodateOnConcreteOperationItemAsync(null, room, new DateTime(2026, 3, 21), new DateTime(2026, 3, 22)));
            }
        }
    }
}
