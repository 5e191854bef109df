/*
 * Adds a fixed hotel to an IDataContext and stores it with one SaveChanges at the end. Every row
 * goes through a helper that returns the row, so later rows can link to it by both navigation and
 * id field. Before any row is added, the existing user 1 gets the fixed token that the tests send.
 */
using System;
using System.Linq;
using Telbebex.Core.Common;
using Telbebex.Core.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Models;
using Currency = Telbebex.Core.Models.Currency;
using OperationState = Telbebex.Hotel.Core.Models.OperationState;
using User = Telbebex.Hotel.Core.Models.ExtendedUser;

namespace Telbebex.Tests.WebApi
{
    /// <summary>
    /// A hotel's rows put into the program's data: location 100 with the double room type (schema
    /// 100, extended type identifier 100), rooms 100 and 101 (a child sleeps in bed 102), pricelist 100 with half board
    /// (package 100) and one period (room 50, adult 20, child 10 a night), and a reserved stay
    /// (operation 100) of Ivan Petrov in room 101 for today's and tomorrow's nights, paid 80 by card.
    /// The administrator's token is <see cref="Token"/>.
    /// </summary>
    internal static class HotelRows
    {
        /// <summary>
        /// Put on user 1, who must already exist, since Single throws otherwise.
        /// </summary>
        public const string Token = "AAAA";

        /// <summary>
        /// Read once, when the class is first used; the tests build their dates from this value
        /// too, so they always match the seeded rows.
        /// </summary>
        public static readonly DateTime Today = DateTime.Today;

        public static void Add(IDataContext context)
        {
            // Accounts, details and the payment all need the Current status.
            Status current = context.Set<Status>().Single(s => s.Identifier == (int)StatusCodeId.Current);
            context.Set<User>().Single(u => u.UserId == 1).Token = Token;
            var location = Add(context, new Location { LocationId = 100, MainObjectId = 100, Name = "Seaside", IsActive = true });
            var defaultType = Add(context, new RoomDefaultType { RoomDefaultTypeId = 100, Identifier = 2, DefaultTypeName = "Double" });
            var extendedType = Add(context, new RoomExtendedType { RoomExtendedTypeId = 100, Identifier = 100, ExtendedTypeName = "Double sea view", RoomDefaultType = defaultType, RoomDefaultTypeId = 100 });
            var schema = Add(context, new RoomTypeSchema { RoomTypeSchemaId = 100, MaxNumberOfPeople = 3, Description = "Double", RoomExtendedType = extendedType, RoomExtendedTypeId = 100 });
            // Three items with ids 100, 101 and 102, for ReserveItem, Accommodation and Bed in
            // that order. The pricelist details below index this same list, so the order ties each
            // price to its item.
            var items = new[] { ServiceAndItemsType.ReserveItem, ServiceAndItemsType.Accommodation, ServiceAndItemsType.Bed }
                .Select((kind, i) => Add(context, new ServiceAndItem { ServiceAndItemId = 100 + i, Identifier = kind, Description = kind.ToString(), RoomTypeSchema = schema, RoomTypeSchemaId = 100 }))
                .ToList();
            // OperationItem 102 uses the Bed item.
            Add(context, new OperationItem { OperationItemId = 102, ServiceAndItem = items[2], ServiceAndItemId = 102 });
            var dinner = Add(context, new ServiceAndItem { ServiceAndItemId = 103, Identifier = ServiceAndItemsType.Service, Description = "Dinner" });
            // Rooms 100 and 101, both of the ReserveItem type and in location 100.
            var rooms = Enumerable.Range(100, 2)
                .Select(id => Add(context, new Room { OperationItemId = id, MainObjectId = id, Number = id.ToString(), ServiceAndItem = items[0], ServiceAndItemId = 100, Location = location, LocationId = 100 }))
                .ToList();

            var package = Add(context, new Package { PackageId = 100, MainObjectId = 100, Name = "Half board" });
            package.Items.Add(Add(context, new PackageItem { PackageItemId = 100, PackageId = 100, ServiceAndItem = dinner, ServiceAndItemId = 103 }));
            var pricelist = Add(context, new Pricelist { PricelistId = 100, MainObjectId = 100, Name = "Summer", Location = location, LocationId = 100, Package = package, PackageId = 100 });
            // The period runs from 30 days back to 60 days ahead, so every date the tests use
            // falls inside it.
            var period = Add(context, new PricelistPeriod { PricelistPeriodId = 100, PricelistId = 100, FromDate = Today.AddDays(-30), ToDate = Today.AddDays(60) });
            pricelist.PricelistPeriods.Add(period);
            // Prices pair with items by index: 50 with ReserveItem (room), 20 with Accommodation
            // (adult) and 10 with Bed (child), using detail ids 100 to 102.
            foreach (var price in new[] { 50m, 20m, 10m }.Select((value, i) => new PricelistDetail { PricelistDetailId = 100 + i, PricelistPeriodId = 100, ServiceAndItem = items[i], ServiceAndItemId = items[i].ServiceAndItemId, Value = value }))
            {
                period.PricelistDetails.Add(Add(context, price));
            }

            var reserved = Add(context, new OperationState { OperationStateId = 101, Identifier = (int)OperationStateType.ConfirmedReservation, EnumOperationStateId = 101, Description = "Reserved" });
            var guest = Add(context, new Customer { CustomerId = 100, MainObjectId = 100, Number = "100", Name = "Ivan Petrov" });
            // From today to two days on is two nights, so Amount is 2 x 50 = 100.
            var stay = Add(context, new Operation { OperationId = 100, MainObjectId = 100, Number = "0000000100", State = reserved, OperationStateId = 101, OperationItem = rooms[1], OperationItemId = 101, FromDate = Today, ToDate = Today.AddDays(2), AdultsNumber = 1, Amount = 100m });
            var account = Add(context, new OperationAccount
            {
                OperationAccountId = 100, MainObjectId = 100, OperationAccountType = OperationAccountType.Room, EntityStatus = current, StatusId = current.StatusId,
                Operation = stay, OperationId = 100, Customer = guest, CustomerId = 100, Pricelist = pricelist, PricelistId = 100, Package = package, PackageId = 100,
            });
            stay.Accounts.Add(account);
            // One detail per night, with ids 100 and 101, dated today and tomorrow, each 50 x 1.
            for (int night = 0; night < 2; night++)
            {
                account.AccountDetails.Add(Add(context, new OperationAccountDetail
                {
                    OperationAccountDetailId = 100 + night, MainObjectId = 100 + night, EntityStatus = current, StatusId = current.StatusId, Date = Today.AddDays(night),
                    OperationItem = rooms[1], OperationItemId = 101, Price = 50m, Quantity = 1, OperationAccount = account, OperationAccountId = 100,
                }));
            }

            Add(context, new Currency { CurrencyId = 100, Name = "EUR", Rate = 1m });
            // The 80 payment hangs on the first night's detail (id 100), in currency 100 at rate
            // 1.
            account.AccountDetails.First().Payments.Add(Add(context, new OperationPayment
            {
                OperationPaymentId = 100, EntityStatus = current, StatusId = current.StatusId, Date = Today, Amount = 80m, Sign = 1, Rate = 1m, CurrencyId = 100,
                Type = PaymentTypeType.Card, PaymentType = PaymentType.Payment, OperationAccountDetailId = 100,
            }));
            // Nothing above is saved before this call.
            context.SaveChanges();
        }

        private static T Add<T>(IDataContext context, T entity)
            where T : class
        {
            // Returns what the set's Add returns, so callers hold a reference for linking later
            // rows.
            return context.Set<T>().Add(entity);
        }
    }
}
