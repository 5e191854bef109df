/*
 * Drives the pricing, availability, reservation and pass-code services through the container that
 * LocalProgram builds. Run gives each test a fresh program, seeds it, then disposes it. The seed
 * is one room type with two rooms and three priced items (room, adult, child), under a pricelist
 * whose second period charges more. The "Local configuration" collection makes xUnit run these
 * tests one at a time alongside the other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.DataTransferObjects;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Telbebex.Hotel.Desktop.Modules.ExternalCommunications.DataTransferObjects;
using Unity;
using Xunit;
using OperationState = Telbebex.Hotel.Core.Models.OperationState;

namespace Telbebex.Tests.Core
{
    /// <summary>
    /// The hotel domain services as the program's container gives them, over in-memory rows: a
    /// room type priced by a pricelist of two periods (1-10 and 11-30 June).
    /// </summary>
    [Collection("Local configuration")]
    public class HotelServicesTests
    {
        /// <summary>
        /// Every date below is an offset from this day: AddDays(n) is June n+1. So AddDays(9) is 10
        /// June, the last day of the cheaper period, and AddDays(29) is 30 June.
        /// </summary>
        private static readonly DateTime June = new DateTime(2030, 6, 1);

        [Fact]
        public void TotalPriceCountsEachNightByItsPeriodForAdultsAndChildren()
        {
            Run(container =>
            {
                // The departure day is not charged. From AddDays(8) to AddDays(11) is 9 to 12
                // June, which is the three nights of 9, 10 and 11 June; the one-item list is a
                // single child aged 5.
                var service = container.Resolve<IPricelistsService>();

                // Nights of 9 and 10 June: 50 + 2 x 20 + 10; night of 11 June: 70 + 2 x 30 + 15.
                Assert.Equal(345m, service.GetTotalPrice(June.AddDays(8), June.AddDays(11), 100, 100, 2, new List<int> { 5 }).Result);
                // In the DTO overload the stay is 11 to 13 June for one adult and no children.
                // That is two nights of 70 + 30 in the dearer period, so 200.
                IPricelistDTO dto = new Telbebex.Hotel.Desktop.Modules.WebApi.Models.PricelistDTO { FromDate = June.AddDays(10), ToDate = June.AddDays(12), PricelistId = 100, RoomId = 100, Adults = 1 };
                Assert.Equal(200m, service.GetTotalPrice(dto).Result);
            });
        }

        [Fact]
        public void AnOverlappingStayTakesItsRoomUntilTheDepartureDay()
        {
            // Room 100 gets a confirmed stay from 10 to 12 June and a deleted one from 12 to 14
            // June. Room 101, of the same type, stays free.
            Run(container =>
            {
                var context = container.Resolve<IDataContext>();
                Room busy = context.Set<Room>().Single(r => r.OperationItemId == 100);
                var state = new OperationState { OperationStateId = 101, Identifier = (int)OperationStateType.ConfirmedReservation };
                var cancelled = new OperationState { OperationStateId = 107, Identifier = (int)OperationStateType.Deleted };
                context.Set<Operation>().Add(new Operation { OperationId = 100, MainObjectId = 100, OperationItem = busy, OperationItemId = 100, FromDate = June.AddDays(9), ToDate = June.AddDays(11), State = state, OperationStateId = 101 });
                context.Set<Operation>().Add(new Operation { OperationId = 101, MainObjectId = 101, OperationItem = busy, OperationItemId = 100, FromDate = June.AddDays(11), ToDate = June.AddDays(13), State = cancelled, OperationStateId = 107 });
                // The operations are saved before the rooms service is resolved and queried.
                context.SaveChanges();
                var service = container.Resolve<IRoomsService>();

                // 11 to 13 June overlaps the confirmed stay on the night of 11 June, so room 100
                // is left out.
                Assert.DoesNotContain(service.GetAvailableRooms(June.AddDays(10), June.AddDays(12)).Result, r => r.OperationItemId == 100);
                // 12 to 14 June starts on the confirmed stay's departure day and only overlaps the
                // deleted stay, so room 100 counts as free.
                Assert.Contains(service.GetAvailableRooms(June.AddDays(11), June.AddDays(13)).Result, r => r.OperationItemId == 100);
                // Passing 100 as the third argument brings room 100 back for the same dates that
                // excluded it two lines above.
                Assert.Contains(service.GetAvailableRooms(June.AddDays(10), June.AddDays(12), 100).Result, r => r.OperationItemId == 100);
                // 1 to 11 June covers the night of 10 June from the confirmed stay, so the room is
                // reported as booked.
                Assert.Equal(RoomAvailabilityType.Booked, service.IsRoomAvailableAsync(null, busy, June, June.AddDays(10)).Result);
                // The busy room's type still has room 101 free for 11 to 13 June, so the answer is
                // true.
                Assert.True(service.AnyAvailableRoomsByType(busy, June.AddDays(10), June.AddDays(12)).Result);
            });
        }

        [Fact]
        public void AMobileReservationKeepsTheBookingIdsAndItsNightsPrices()
        {
            Run(container =>
            {
                // The DTO comes from the container, so the test fills the program's own
                // implementation of the interface.
                var dto = container.Resolve<IMobileReservationDTO>();
                dto.OperationItemId = 100;
                dto.FromDate = June.AddDays(8);
                dto.ToDate = June.AddDays(11);
                dto.AdultsCount = 2;
                dto.CustomerName = "Ivan Petrov";
                dto.Price = 300m;
                dto.PricelistId = 100;
                dto.Children = new List<Telbebex.Hotel.Core.Interfaces.IChildModel> { new Telbebex.Hotel.Desktop.Modules.WebApi.Models.ChildModel { Name = "Ana", Age = 5 } };
                // Of the two booking items, only item 8 has a non-zero quantity. The assert below
                // expects that item's id on the reservation.
                dto.Booking = new BookingDTO
                {
                    BookingId = 100, RevisionId = "rev-100", LastModifiedDate = June,
                    BookingItems = new[] { new BookingItemDTO { BookingItemId = 7, Quantity = 0 }, new BookingItemDTO { BookingItemId = 8, Quantity = 1 } },
                };

                Assert.True(container.Resolve<IOperationsServices>().MakeReservation(dto).Result);

                var context = container.Resolve<IDataContext>();
                Reservation reservation = context.Set<Reservation>().Single(r => r.BookingId == 100);
                Assert.Equal(new object[] { "rev-100", 8, June }, new object[] { reservation.RevisionId, reservation.BookingItemId, reservation.LastModifiedDate });
                Operation operation = context.Set<Operation>().Single(o => o.ReservationId == reservation.ReservationId);
                // ChildrenNumber comes out as 1, from the one-element Children list; the amount is
                // the given 300, not the list price.
                Assert.Equal(new object[] { 300m, 2, 1, (int)OperationStateType.ConfirmedReservation }, new object[] { operation.Amount, operation.AdultsNumber, operation.ChildrenNumber, operation.State.Identifier });
                OperationAccount main = context.Set<OperationAccount>().Single(a => a.OperationId == operation.OperationId && a.OperationAccountType == OperationAccountType.Room);
                Assert.Equal("Ivan Petrov", main.Customer.Name);
                var nights = context.Set<OperationAccountDetail>().Where(d => d.OperationAccountId == main.OperationAccountId).OrderBy(d => d.Date).ToList();
                // Each night keeps its list price, as in the total-price test: 50 + 2 x 20 + 10 =
                // 100 for 9 and 10 June, and 70 + 2 x 30 + 15 = 145 for 11 June. That adds up to
                // 345.
                Assert.Equal(new[] { 100m, 100m, 145m }, nights.Select(d => d.Price));
                // The custom prices share out the agreed 300 instead, so they differ from the 345
                // list total.
                Assert.Equal(300m, nights.Sum(d => d.CustomPrice.Value));
                Assert.Equal(9, context.Set<OperationDetail>().Count(d => d.OperationId == operation.OperationId));
            });
        }

        [Fact]
        public void ThePassCodeComesFromTheOperationNumber()
        {
            Run(container =>
            {
                var service = container.Resolve<IOperationsServices>();
                // With true the code is six digits. The same operation number gives the same code,
                // and a different number gives a different one.
                string code = service.GetPassCodeFromOperationNumber(new Operation { Number = "100" }, true);

                Assert.Matches("^[0-9]{6}$", code);
                Assert.Equal(code, service.GetPassCodeFromOperationNumber(new Operation { Number = "100" }, true));
                Assert.NotEqual(code, service.GetPassCodeFromOperationNumber(new Operation { Number = "101" }, true));
                // With false the six characters may also be capital letters.
                Assert.Matches("^[0-9A-Z]{6}$", service.GetPassCodeFromOperationNumber(new Operation { Number = "100" }, false));
            });
        }

        /// <summary>
        /// Runs the program's container on in-memory data holding the rooms and the pricelist.
        /// </summary>
        private static void Run(Action<IUnityContainer> test)
        {
            // Each call gets its own LocalProgram, and disposing it ends that program's container
            // and data.
            using (var program = new LocalProgram())
            {
                // The seed goes in before the test body, so every resolved service already sees
                // the rooms and the pricelist.
                AddRoomsAndPricelist(program.Container.Resolve<IDataContext>());
                test(program.Container);
            }
        }

        private static void AddRoomsAndPricelist(IDataContext context)
        {
            // The Current status row is added only when the program's data lacks one, so no second
            // Current row is made.
            if (!context.Set<Status>().Any(s => s.Identifier == (int)StatusCodeId.Current))
            {
                context.Set<Status>().Add(new Status { StatusId = 3, Identifier = (int)StatusCodeId.Current });
            }

            // The three items share one room type. The pricing tests show ReserveItem priced once
            // per night, Accommodation once per adult and Bed once per child.
            var roomType = new RoomTypeSchema { RoomTypeSchemaId = 100, MaxNumberOfPeople = 3 };
            var room = new ServiceAndItem { ServiceAndItemId = 100, Identifier = ServiceAndItemsType.ReserveItem, RoomTypeSchema = roomType, RoomTypeSchemaId = 100 };
            var adult = new ServiceAndItem { ServiceAndItemId = 101, Identifier = ServiceAndItemsType.Accommodation, RoomTypeSchema = roomType, RoomTypeSchemaId = 100 };
            var child = new ServiceAndItem { ServiceAndItemId = 102, Identifier = ServiceAndItemsType.Bed, RoomTypeSchema = roomType, RoomTypeSchemaId = 100 };
            context.Set<RoomTypeSchema>().Add(roomType);
            foreach (var item in new[] { room, adult, child })
            {
                context.Set<ServiceAndItem>().Add(item);
            }

            // Both rooms use item 100 and so share its type, which is what lets
            // AnyAvailableRoomsByType find room 101 when room 100 is busy.
            context.Set<Room>().Add(new Room { OperationItemId = 100, MainObjectId = 100, Number = "100", ServiceAndItem = room, ServiceAndItemId = 100 });
            context.Set<Room>().Add(new Room { OperationItemId = 101, MainObjectId = 101, Number = "101", ServiceAndItem = room, ServiceAndItemId = 100 });
            var pricelist = new Pricelist { PricelistId = 100, MainObjectId = 100, Name = "Summer" };
            context.Set<Pricelist>().Add(pricelist);
            // The two periods are 1-10 June (50, 20, 10) and 11-30 June (70, 30, 15). The prices
            // follow the room, adult, child order of the items.
            AddPeriod(context, pricelist, 100, June, June.AddDays(9), 50m, 20m, 10m);
            AddPeriod(context, pricelist, 101, June.AddDays(10), June.AddDays(29), 70m, 30m, 15m);
            // A single save stores the room type, items, rooms, pricelist, periods and details
            // together.
            context.SaveChanges();

            // This local function captures room, adult and child, so prices[i] is matched to
            // items[i].
            void AddPeriod(IDataContext ctx, Pricelist list, int id, DateTime from, DateTime to, params decimal[] prices)
            {
                var period = new PricelistPeriod { PricelistPeriodId = id, PricelistId = list.PricelistId, FromDate = from, ToDate = to };
                // Each period and detail is added both to its parent's collection and to its own
                // set.
                list.PricelistPeriods.Add(period);
                ctx.Set<PricelistPeriod>().Add(period);
                var items = new[] { room, adult, child };
                for (int i = 0; i < 3; i++)
                {
                    // Detail ids are id * 10 + i: period 100 gets 1000-1002 and period 101 gets
                    // 1010-1012, so no two collide.
                    var detail = new PricelistDetail { PricelistDetailId = (id * 10) + i, PricelistPeriodId = id, ServiceAndItem = items[i], ServiceAndItemId = items[i].ServiceAndItemId, Value = prices[i] };
                    period.PricelistDetails.Add(detail);
                    ctx.Set<PricelistDetail>().Add(detail);
                }
            }
        }
    }
}
