/*
 * Builds a small hotel in the program's data context for the FIAS tests and keeps its rooms,
 * operations and room charge as properties, so tests can compare server replies with them. Seed
 * creates every row through NewRoom, NewOperation, NewAccount and NewDetail. Each helper adds its
 * row to the context and links parent and child both ways. The states, item types, country and
 * customers are added after the rows that refer to them, and one SaveChanges at the end stores
 * everything. NewAccount and NewDetail take their ids from the count of rows already added, so
 * their calls must keep their order. Eventually lets a test poll for a change in the data.
 */
using System;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Models;
using OperationState = Telbebex.Hotel.Core.Models.OperationState;
using Country = Telbebex.Hotel.Core.Models.Country;
using Unity;

namespace Telbebex.Tests.Fias
{
    /// <summary>
    /// The hotel the FIAS tests talk about, put into the program's IDataContext after the start:
    /// room 101 free; room 102 with stay 0000000042 checked in (guest Anna Berg, from yesterday to
    /// tomorrow, tonight's room 2 x 50 with a price-rule discount of 10 and a minibar 2 x 5, nothing paid:
    /// balance 100.00);
    /// room 103 booked (stay 0000000043 of Boris Kolev, confirmed reservation from today to tomorrow).
    /// </summary>
    internal sealed class FiasHotel
    {
        /// <summary>
        /// NewOperation parses this number, so it must stay all digits; it gives OperationId 42 +
        /// 100 = 142.
        /// </summary>
        public const string StayNumber = "0000000042";
        /// <summary>
        /// Parsed the same way, this gives OperationId 43 + 100 = 143.
        /// </summary>
        public const string BookingNumber = "0000000043";

        private IDataContext context;
        /// <summary>
        /// Read once in Seed before any account or detail is built, because NewAccount and
        /// NewDetail copy it and its StatusId into every row they make.
        /// </summary>
        private Status current;

        public Room Free { get; private set; }

        public Room Occupied { get; private set; }

        public Room Booked { get; private set; }

        public Operation Stay { get; private set; }

        public Operation Booking { get; private set; }

        public OperationAccountDetail RoomCharge { get; private set; }

        public static FiasHotel Seed(IUnityContainer container)
        {
            // The context is resolved from the container the caller passes in, so the rows go into
            // that container's data context.
            var hotel = new FiasHotel { context = container.Resolve<IDataContext>() };
            // Single throws unless exactly one Current status exists, so the program's start must
            // already have stored the statuses.
            hotel.current = hotel.context.Set<Status>().Single(s => s.Identifier == (int)StatusCodeId.Current);
            // The states are only built here; they are added to the context near the end, together
            // with the other reference rows.
            var checkedIn = new OperationState { OperationStateId = 103, EnumOperationStateId = 3, Identifier = (int)OperationStateType.CheckedIn };
            var confirmed = new OperationState { OperationStateId = 101, EnumOperationStateId = 1, Identifier = (int)OperationStateType.ConfirmedReservation };
            var roomType = new ServiceAndItem { ServiceAndItemId = 100, Identifier = ServiceAndItemsType.ReserveItem, Description = "Double room" };
            var minibar = new ServiceAndItem { ServiceAndItemId = 101, Identifier = ServiceAndItemsType.Service, Description = "Minibar" };
            hotel.Free = hotel.NewRoom(101, roomType);
            hotel.Occupied = hotel.NewRoom(102, roomType);
            hotel.Booked = hotel.NewRoom(103, roomType);
            var anna = new Customer { CustomerId = 100, Number = "1", Name = "Anna Berg", Nationality = "Bulgaria", Gender = GenderType.Female, PersonalNumber = "8001010000" };
            var boris = new Customer { CustomerId = 101, Number = "2", Name = "Boris Kolev", Nationality = "Bulgaria", Gender = GenderType.Male, PersonalNumber = "7505050000" };

            DateTime today = DateTime.Today;
            // The stay runs from yesterday 14:00 to tomorrow 11:00, so the whole of today falls
            // inside it.
            hotel.Stay = hotel.NewOperation(StayNumber, checkedIn, hotel.Occupied, today.AddDays(-1).AddHours(14), today.AddDays(1).AddHours(11));
            // This is the first account, so its id is 100 + 0 = 100.
            OperationAccount account = hotel.NewAccount(hotel.Stay, anna);
            // The room line is 50 x 2 = 100 and gets a -10 price-rule amount on the next line. The
            // minibar adds 5 x 2 = 10, so the total is 100 - 10 + 10 = 100. This detail is the
            // first, with id 100.
            hotel.RoomCharge = hotel.NewDetail(account, hotel.Occupied, today, 50m, 2m);
            hotel.RoomCharge.PriceRulesAmount = -10m;
            // The minibar's OperationItem (id 900) is built inline and is not added to a set by
            // this code; only the detail refers to it. The detail gets id 101.
            hotel.NewDetail(account, new OperationItem { OperationItemId = 900, ServiceAndItem = minibar }, today, 5m, 2m);
            // The booking runs from today 14:00 to tomorrow 11:00, so it has not started at
            // midnight today.
            hotel.Booking = hotel.NewOperation(BookingNumber, confirmed, hotel.Booked, today.AddHours(14), today.AddDays(1).AddHours(11));
            // Boris's account gets id 101, and its single room line (50 x 1) gets detail id 102.
            hotel.NewDetail(hotel.NewAccount(hotel.Booking, boris), hotel.Booked, today, 50m, 1m);

            hotel.context.Set<OperationState>().Add(checkedIn);
            hotel.context.Set<OperationState>().Add(confirmed);
            hotel.context.Set<ServiceAndItem>().Add(roomType);
            hotel.context.Set<ServiceAndItem>().Add(minibar);
            hotel.context.Set<Country>().Add(new Country { CountryId = 100, Code = "BG", Name = "Bulgaria" });
            hotel.context.Set<Customer>().Add(anna);
            hotel.context.Set<Customer>().Add(boris);
            // Nothing above is stored until this single save.
            hotel.context.SaveChanges();
            return hotel;
        }

        /// <summary>
        /// Waits until the condition holds, for records the server answers with nothing.
        /// </summary>
        public static bool Eventually(Func<bool> condition)
        {
            // The condition is checked up to 50 times, 100 ms apart (about five seconds), and the
            // loop stops as soon as it holds.
            for (int attempt = 0; attempt < 50 && !condition(); attempt++)
            {
                System.Threading.Thread.Sleep(100);
            }

            // A last check gives the result, so a condition that turns true during the final sleep
            // still counts.
            return condition();
        }

        private Room NewRoom(int number, ServiceAndItem roomType)
        {
            // Number, MainObjectId and OperationItemId all come from the room number; for example,
            // room 102 has "102", 102 and 102.
            var room = new Room { Number = number.ToString(), MainObjectId = number, OperationItemId = number, Capacity = 2, ServiceAndItem = roomType, ServiceAndItemId = roomType.ServiceAndItemId };
            this.context.Set<Room>().Add(room);
            return room;
        }

        private Operation NewOperation(string number, OperationState state, Room room, DateTime from, DateTime to)
        {
            // OperationId and MainObjectId are both the parsed number plus 100. A number that is
            // not all digits makes int.Parse throw.
            var operation = new Operation { OperationId = int.Parse(number) + 100, Number = number, MainObjectId = int.Parse(number) + 100, OperationType = OperationType.Room, State = state, OperationStateId = state.OperationStateId, OperationItem = room, OperationItemId = room.OperationItemId, FromDate = from, ToDate = to, AdultsNumber = 1 };
            this.context.Set<Operation>().Add(operation);
            return operation;
        }

        private OperationAccount NewAccount(Operation operation, Customer customer)
        {
            // The id is 100 plus the number of accounts already added locally, giving 100 for the
            // first and 101 for the second. Ids stay distinct only while every account goes
            // through this method.
            int id = 100 + this.context.Set<OperationAccount>().Local.Count;
            var account = new OperationAccount { OperationAccountId = id, MainObjectId = id, Operation = operation, OperationId = operation.OperationId, OperationAccountType = OperationAccountType.Room, Customer = customer, CustomerId = customer.CustomerId, EntityStatus = this.current, StatusId = this.current.StatusId };
            // Adding the account to the operation's list as well means navigation from the
            // operation finds it even before saving.
            operation.Accounts.Add(account);
            this.context.Set<OperationAccount>().Add(account);
            return account;
        }

        private OperationAccountDetail NewDetail(OperationAccount account, OperationItem item, DateTime date, decimal price, decimal quantity)
        {
            // The id is 100 plus the number of details already added: 100 for the room charge, 101
            // for the minibar, 102 for the booking.
            int id = 100 + this.context.Set<OperationAccountDetail>().Local.Count;
            var detail = new OperationAccountDetail { OperationAccountDetailId = id, MainObjectId = id, OperationAccount = account, OperationAccountId = account.OperationAccountId, EntityStatus = this.current, StatusId = this.current.StatusId, OperationItem = item, OperationItemId = item.OperationItemId, Date = date, Price = price, Quantity = quantity };
            // The detail is attached to its account here too, so account totals can be read
            // through navigation.
            account.AccountDetails.Add(detail);
            this.context.Set<OperationAccountDetail>().Add(detail);
            return detail;
        }
    }
}
