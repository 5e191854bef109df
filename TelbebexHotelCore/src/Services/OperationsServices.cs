using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Core.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using OperationState = Telbebex.Hotel.Core.Models.OperationState;

namespace Telbebex.Hotel.Core.Services
{
    /// <summary>
    /// Operations domain service. A reservation is an operation of the room with its state, its
    /// reservation data, an account for each customer and a main account whose details are the
    /// stay's nights priced from the pricelist; each night carries a detail for each guest.
    /// </summary>
    public class OperationsServices : IOperationsServices
    {
        private readonly IDataContext context;

        private readonly IStatusDatabaseService statuses;

        public OperationsServices(IDataContext context, IStatusDatabaseService statuses)
        {
            this.context = context;
            this.statuses = statuses;
        }

        /// <summary>
        /// <see cref="IOperationsServices.MakeReservation(IRoom, ICustomer, DateTime, DateTime, OperationStateType, decimal)"/>
        /// </summary>
        /// <param name="amount">The price of the stay; 0 keeps the pricelist's.</param>
        public Task<IOperation> MakeReservation(IRoom room, ICustomer customer, DateTime fromDate, DateTime toDate, OperationStateType operationState, decimal amount)
        {
            return this.MakeReservation(room, new[] { customer }, fromDate, toDate, operationState, amount);
        }

        /// <summary>
        /// <see cref="IOperationsServices.MakeReservation(IRoom, IEnumerable{ICustomer}, DateTime, DateTime, OperationStateType, decimal)"/>:
        /// the stay is priced by the first pricelist of the room's location.
        /// </summary>
        /// <param name="amount">The price of the stay; 0 keeps the pricelist's.</param>
        public Task<IOperation> MakeReservation(IRoom room, IEnumerable<ICustomer> customers, DateTime fromDate, DateTime toDate, OperationStateType operationState, decimal amount)
        {
            Room contextRoom = this.context.Set<Room>().First(r => r.MainObjectId == room.MainObjectId);
            Pricelist pricelist = this.context.Set<Pricelist>().Where(p => p.LocationId == contextRoom.LocationId && !p.IsDeleted)
                .OrderBy(p => p.PricelistId).FirstOrDefault();
            List<Customer> guests = customers.Cast<Customer>().ToList();
            var operation = new Operation { Reservation = new Reservation { PersonName = guests.FirstOrDefault()?.Name } };
            this.SaveReservation(operation, contextRoom, guests, guests.Count(c => !c.IsChild), fromDate, toDate, operationState, amount, pricelist, null);
            return Task.FromResult<IOperation>(operation);
        }

        /// <summary>
        /// <see cref="IOperationsServices.MakeReservation(int, DateTime, DateTime, int, int, string, decimal, int, int, string, string, List{int})"/>:
        /// the titular is a new customer of the name, the children new customers of their ages.
        /// </summary>
        /// <param name="pricelistId">The MainObjectId of the pricelist.</param>
        /// <param name="packageId">The MainObjectId of the package, or 0.</param>
        public Task MakeReservation(int operationItemId, DateTime fromDate, DateTime toDate, int adultsCount, int childCount, string customerName, decimal price, int pricelistId, int packageId, string additionalInfo, string reference, List<int> childrenAges)
        {
            var guests = new List<Customer> { new Customer { Name = customerName } };
            guests.AddRange(Enumerable.Repeat<Customer>(null, Math.Max(adultsCount - 1, 0)));
            guests.AddRange((childrenAges ?? new List<int>()).Select(age => new Customer { Age = age, IsChild = true }));
            guests.AddRange(Enumerable.Repeat<Customer>(null, Math.Max(childCount - (childrenAges?.Count ?? 0), 0)));
            var operation = new Operation { Reservation = new Reservation { PersonName = customerName, AdditionalInfo = additionalInfo, Reference = reference } };
            this.SaveReservation(operation, this.context.Set<Room>().First(r => r.MainObjectId == operationItemId), guests, adultsCount, fromDate, toDate,
                OperationStateType.ConfirmedReservation, price, this.FindPricelist(pricelistId), this.FindPackage(packageId));
            return Task.CompletedTask;
        }

        /// <summary>
        /// <see cref="IOperationsServices.MakeReservation(IMobileReservationDTO)"/>: a new
        /// reservation is confirmed; an edited one keeps its state and titular and its former
        /// accounts and nights are deleted. The online booking's ids are kept on the reservation.
        /// </summary>
        public Task<bool> MakeReservation(IMobileReservationDTO mobileReservation)
        {
            Room room = this.context.Set<Room>().FirstOrDefault(r => r.MainObjectId == mobileReservation.OperationItemId);
            Pricelist pricelist = this.FindPricelist(mobileReservation.PricelistId);
            Operation operation = mobileReservation.OperationId > 0
                ? this.context.Set<Operation>().FirstOrDefault(o => o.MainObjectId == mobileReservation.OperationId)
                : new Operation { Reservation = new Reservation() };
            if (room == null || pricelist == null || operation == null)
            {
                return Task.FromResult(false);
            }

            Customer titular = operation.Accounts.FirstOrDefault(a => a.OperationAccountType == OperationAccountType.Room && a.StatusId == (int)StatusCodeId.Current)?.Customer
                ?? new Customer();
            titular.Name = mobileReservation.CustomerName;
            var guests = new List<Customer> { titular };
            guests.AddRange(Enumerable.Repeat<Customer>(null, Math.Max(mobileReservation.AdultsCount - 1, 0)));
            guests.AddRange((mobileReservation.Children ?? new List<Interfaces.IChildModel>()).Select(c =>
                (c.Id > 0 ? this.context.Set<Customer>().FirstOrDefault(k => k.MainObjectId == c.Id) : null)
                ?? new Customer { Name = c.Name, Age = c.Age, IsChild = true }));

            Reservation reservation = operation.Reservation ?? new Reservation();
            operation.Reservation = reservation;
            reservation.PersonName = mobileReservation.CustomerName;
            reservation.AdditionalInfo = mobileReservation.AdditionalInfo;
            reservation.Reference = mobileReservation.Reference;
            if (mobileReservation.Booking != null)
            {
                reservation.BookingId = mobileReservation.Booking.BookingId;
                reservation.RevisionId = mobileReservation.Booking.RevisionId;
                reservation.BookingItemId = mobileReservation.Booking.BookingItems?.FirstOrDefault(i => i.Quantity != 0)?.BookingItemId;
                reservation.LastModifiedDate = mobileReservation.Booking.LastModifiedDate;
            }

            OperationStateType state = operation.State != null ? (OperationStateType)operation.State.Identifier : OperationStateType.ConfirmedReservation;
            this.SaveReservation(operation, room, guests, mobileReservation.AdultsCount, mobileReservation.FromDate, mobileReservation.ToDate,
                state, mobileReservation.Price, pricelist, this.FindPackage(mobileReservation.PackageId));
            return Task.FromResult(true);
        }

        /// <summary>
        /// <see cref="IOperationsServices.GetPassCodeFromOperationNumber"/>: the last six
        /// characters of the encrypted number, letters and digits upper-cased or, when numeric,
        /// each character turned into a digit.
        /// </summary>
        public string GetPassCodeFromOperationNumber(IOperation operation, bool isNumeric)
        {
            string encoded = Regex.Replace(Telbebex.Core.Cryptography.Cryptography.Encrypt(operation.Number ?? string.Empty), "[^0-9A-Za-z]", string.Empty).ToUpperInvariant();
            if (isNumeric)
            {
                encoded = new string(encoded.Select(c => (char)('0' + (c % 10))).ToArray());
            }

            return encoded.Substring(Math.Max(encoded.Length - 6, 0));
        }

        /// <summary>
        /// Fills the operation as a reservation of the room and saves it.
        /// </summary>
        /// <param name="guests">The guest places, the titular first; a place of no known customer is null.</param>
        /// <param name="amount">The price of the stay, spread over the nights as their custom prices
        /// when it differs from the pricelist's; 0 keeps the pricelist's.</param>
        private void SaveReservation(Operation operation, Room room, List<Customer> guests, int adults, DateTime fromDate, DateTime toDate,
            OperationStateType state, decimal amount, Pricelist pricelist, Package package)
        {
            Status confirmed = (Status)this.statuses.GetContextStatusObject(StatusCodeId.Current);
            operation.State = this.FindState(state);
            if (operation.OperationId == 0)
            {
                operation.MainObjectId = this.NextMainObjectId<Operation>(o => o.MainObjectId);
                operation.Number = operation.MainObjectId.ToString("D10");
                operation.OperationType = OperationType.Room;
                this.context.Set<Reservation>().Add(operation.Reservation);
                this.context.Set<Operation>().Add(operation);
            }
            else
            {
                this.DeleteLines(operation);
            }

            operation.OperationStateId = operation.State.OperationStateId;
            operation.OperationItem = room;
            operation.OperationItemId = room.OperationItemId;
            operation.FromDate = fromDate;
            operation.ToDate = toDate;
            operation.AdultsNumber = adults;
            operation.ChildrenNumber = guests.Count - adults;

            int? roomTypeId = RoomsService.GetRoomTypeId(this.context, room);
            IDictionary<DateTime, decimal> prices = PricelistsService.GetNightPrices(this.context, pricelist?.PricelistId, roomTypeId, fromDate, toDate, adults, guests.Count - adults);
            decimal total = prices.Values.Sum();
            operation.Amount = amount > 0 ? amount : total;

            int customerId = this.NextMainObjectId<Customer>(c => c.MainObjectId);
            foreach (Customer customer in guests.Where(c => c != null && c.CustomerId == 0).Distinct())
            {
                customer.MainObjectId = customerId++;
                customer.Number = customer.Number ?? customer.MainObjectId.ToString();
                this.context.Set<Customer>().Add(customer);
            }

            int accountId = this.NextMainObjectId<OperationAccount>(a => a.MainObjectId);
            OperationAccount main = this.AddAccount(operation, OperationAccountType.Room, guests[0], confirmed, accountId++, pricelist, package);
            foreach (Customer customer in guests.Where(c => c != null))
            {
                this.AddAccount(operation, OperationAccountType.Customer, customer, confirmed, accountId++, pricelist, package);
            }

            OperationItem adultPlace = this.FindGuestItem(ServiceAndItemsType.Accommodation, roomTypeId) ?? room;
            OperationItem childPlace = this.FindGuestItem(ServiceAndItemsType.Bed, roomTypeId) ?? room;
            int nightId = this.NextMainObjectId<OperationAccountDetail>(d => d.MainObjectId);
            int placeId = this.NextMainObjectId<OperationDetail>(d => d.MainObjectId);
            int nightIndex = 0;
            foreach (KeyValuePair<DateTime, decimal> night in prices)
            {
                // The last night takes what the even shares leave of the amount.
                decimal share = Math.Round(amount / prices.Count, 2);
                decimal? customPrice = amount > 0 && amount != total
                    ? (++nightIndex == prices.Count ? amount - (share * (prices.Count - 1)) : share)
                    : (decimal?)null;
                var detail = new OperationAccountDetail
                {
                    EntityStatus = confirmed, StatusId = (int)StatusCodeId.Current, Date = night.Key, OperationItem = room, OperationItemId = room.OperationItemId,
                    Price = night.Value, CustomPrice = customPrice, Quantity = 1, OperationAccount = main, MainObjectId = nightId++,
                };
                main.AccountDetails.Add(detail);
                this.context.Set<OperationAccountDetail>().Add(detail);
                for (int i = 0; i < guests.Count; i++)
                {
                    OperationItem place = i < adults ? adultPlace : childPlace;
                    var guestNight = new OperationDetail
                    {
                        EntityStatus = confirmed, StatusId = (int)StatusCodeId.Current, Date = night.Key, Operation = operation, Customer = guests[i],
                        OperationItem = place, OperationItemId = place.OperationItemId, OperationAccountDetail = detail, MainObjectId = placeId++,
                    };
                    operation.OperationDetails.Add(guestNight);
                    detail.OperationDetails.Add(guestNight);
                    this.context.Set<OperationDetail>().Add(guestNight);
                }
            }

            this.context.SaveChanges();

            // The keys the save gave are copied to the foreign keys, for a context that does not
            // fix relationships up; a context that does has nothing left to write.
            operation.ReservationId = operation.Reservation.ReservationId;
            operation.OperationStateId = operation.State.OperationStateId;
            foreach (OperationAccount account in operation.Accounts)
            {
                account.OperationId = operation.OperationId;
                account.CustomerId = account.Customer?.CustomerId;
                account.AccountDetails.ToList().ForEach(d => d.OperationAccountId = account.OperationAccountId);
            }

            foreach (OperationDetail guestNight in operation.OperationDetails)
            {
                guestNight.OperationId = operation.OperationId;
                guestNight.CustomerId = guestNight.Customer?.CustomerId;
                guestNight.OperationAccountDetailId = guestNight.OperationAccountDetail?.OperationAccountDetailId;
            }

            this.context.SaveChanges();
        }

        /// <summary>
        /// Adds an account of the customer to the operation.
        /// </summary>
        private OperationAccount AddAccount(Operation operation, OperationAccountType type, Customer customer, Status status, int mainObjectId, Pricelist pricelist, Package package)
        {
            var account = new OperationAccount
            {
                OperationAccountType = type, EntityStatus = status, StatusId = (int)StatusCodeId.Current, Operation = operation, Customer = customer,
                CustomerId = customer?.CustomerId, Pricelist = pricelist, PricelistId = pricelist?.PricelistId, Package = package, PackageId = package?.PackageId,
                MainObjectId = mainObjectId,
            };
            operation.Accounts.Add(account);
            this.context.Set<OperationAccount>().Add(account);
            return account;
        }

        /// <summary>
        /// Deletes the accounts, nights and guest nights of an operation that is saved over.
        /// </summary>
        private void DeleteLines(Operation operation)
        {
            Status deleted = (Status)this.statuses.GetContextStatusObject(StatusCodeId.Delete);
            foreach (OperationAccount account in operation.Accounts.Where(a => a.StatusId != (int)StatusCodeId.Delete))
            {
                account.StatusId = (int)StatusCodeId.Delete;
                account.EntityStatus = deleted;
                foreach (OperationAccountDetail detail in account.AccountDetails)
                {
                    detail.StatusId = (int)StatusCodeId.Delete;
                    detail.EntityStatus = deleted;
                }
            }

            foreach (OperationDetail guestNight in operation.OperationDetails)
            {
                guestNight.StatusId = (int)StatusCodeId.Delete;
                guestNight.EntityStatus = deleted;
            }
        }

        /// <summary>
        /// Gets the operation item whose service and item is of the kind for the room type: the
        /// place a guest takes, or null.
        /// </summary>
        private OperationItem FindGuestItem(ServiceAndItemsType kind, int? roomTypeId)
        {
            return (from i in this.context.Set<OperationItem>()
                    join s in this.context.Set<ServiceAndItem>() on i.ServiceAndItemId equals (int?)s.ServiceAndItemId
                    where s.Identifier == kind && s.RoomTypeSchemaId == roomTypeId
                    select i).FirstOrDefault();
        }

        private Pricelist FindPricelist(int mainObjectId)
        {
            return this.context.Set<Pricelist>().FirstOrDefault(p => p.MainObjectId == mainObjectId && !p.IsDeleted);
        }

        private Package FindPackage(int mainObjectId)
        {
            return mainObjectId == 0 ? null : this.context.Set<Package>().FirstOrDefault(p => p.MainObjectId == mainObjectId);
        }

        /// <summary>
        /// Gets the operation state of the type; a type the database holds no state for yet gets
        /// one.
        /// </summary>
        private OperationState FindState(OperationStateType state)
        {
            OperationState result = this.context.Set<OperationState>().FirstOrDefault(s => s.Identifier == (int)state);
            if (result == null)
            {
                result = this.context.Set<OperationState>().Add(new OperationState { Identifier = (int)state, EnumOperationStateId = (int)state, Description = state.ToString() });
            }

            return result;
        }

        /// <summary>
        /// Gets the MainObjectId that follows the greatest one of the saved entities.
        /// </summary>
        private int NextMainObjectId<TEntity>(System.Linq.Expressions.Expression<Func<TEntity, int>> mainObjectId)
            where TEntity : class
        {
            return this.context.Set<TEntity>().Select(mainObjectId).DefaultIfEmpty(0).Max() + 1;
        }
    }
}
