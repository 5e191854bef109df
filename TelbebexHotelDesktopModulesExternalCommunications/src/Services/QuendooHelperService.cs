/*
 * Turns a Quendoo booking and one of its booking items into a filled operation-options object, and
 * keeps local customers, rooms and pending bookings in step with it. GenerateOption drives the
 * flow: it calls SetTitular for the booking's client and SetCustomers for the item's guests, both
 * of which find or create customer records and save them, then converts the item's amounts into
 * the default currency. The SetRoom overloads pick the first available room for the booking's
 * dates, and UpdateQuendooReservations drops bookings that already have operations. The
 * UpdateCustomerData overloads copy client or guest details onto stored customers. Every
 * dependency is resolved from the Unity container at call time rather than kept in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.Common;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.Helpers;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using Unity;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services
{
    /// <inheritdoc/>
    public class QuendooHelperService : IQuendooHelperService
    {
        /// <summary>
        /// Source of every service and model instance; each method resolves what it needs on each
        /// call.
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuendooHelperService"/> class.
        /// </summary>
        /// <param name="container">Unity container.</param>
        public QuendooHelperService(IUnityContainer container)
        {
            this.container = container;
        }

        /// <inheritdoc />
        public async Task<IInitializeOperationOptionsExtended> GenerateOption(IBooking booking, IBookingItem bookingItem)

        {
            // The options instance comes from the container, so its concrete type is whatever is
            // registered; the lines below fill it from the booking (dates, notes, ids) and the
            // item (pricelist, package, guests, services).
            var options = this.container.Resolve<IInitializeOperationOptionsExtended>();
            options.Type = OnlineReservationType.Quendoo;
            options.FromDate = booking.CheckinDate;
            options.ToDate = booking.CheckoutDate;
            options.OperationType = OperationStateType.ConfirmedReservation;
            // Awaited before the other lookups; SetTitular saves its customer changes before it
            // returns.
            options.Titular = await this.SetTitular(booking.Client);
            // Trailing separators are stripped so an empty note leaves no dangling comma: platform
            // "Site" with notes "" gives "Site, ", which is trimmed to "Site".
            options.AdditionalInfo = (booking.BookingPlatformName + ", " + booking.AdditionalNotes).TrimEnd(new char[] { ',', ' ', ';', '\n' });
            // A missing PricelistMainId becomes 0 through GetValueOrDefault, and that 0 is passed
            // to the lookup; the package line below works the same way.
            options.Pricelist = await this.container.Resolve<IPricelistDatabaseService>().GetPricelistByMainId((int)bookingItem.PricelistMainId.GetValueOrDefault());
            options.Package = await this.container.Resolve<IPackagesDatabaseService>().GetPackageByMainId((int)bookingItem.PackageMainId.GetValueOrDefault());
            options.CustomersCount = bookingItem.Guests.Count();
            options.Customers = await this.SetCustomers(bookingItem);
            // Advance payments are calculated for the whole booking, not just this item.
            options.Advances = await this.container.Resolve<IPaymentPlansCalculatorService>().GetExtendedPaymentPlansSeparatedByBookingVatGroupAmounts(booking);
            // More than one booking item in the booking marks it as a group reservation.
            options.IsGroupReservation = booking.BookingItems.Count() > 1;
            var contextCurrency = this.container.Resolve<ICurrencyDatabaseService>().GetDefaultCurrency();
            ICurrency quendooCurrency = null;

            // Currency names are compared case-insensitively; a mismatch means the item is priced
            // in another currency and must be converted into the default one.
            if (!contextCurrency.Name.ToLower().Equals(bookingItem.Currency.ToLower()))
            {
                // Here is defined currency of Quendoo
                quendooCurrency = this.container.Resolve<ICurrencyDatabaseService>().GetCurrencyByName(bookingItem.Currency);
                // Converts by multiplying with the foreign currency's Rate: Amount 100 and Rate
                // 1.95 give a TotalAmount of 195. The booking item itself is changed too, because
                // its AmountInContextCurrency receives the same value.
                options.TotalAmount = bookingItem.Amount * quendooCurrency.Rate;
                bookingItem.AmountInContextCurrency = bookingItem.Amount * quendooCurrency.Rate;
                foreach (var service in bookingItem.Services)
                {
                    // PriceCulculated stops a service from being converted twice when the same
                    // booking item passes through here again; once it is set, the converted price
                    // stays as it is.
                    if (!service.PriceCulculated)
                    {
                        service.Price *= quendooCurrency.Rate;
                        service.PriceCulculated = true;
                    }
                }
            }
            else
            {
                // Same currency: both amounts are taken unchanged.
                bookingItem.AmountInContextCurrency = bookingItem.Amount;
                options.TotalAmount = bookingItem.Amount;
            }

            // Services are handed over after any conversion above, so flagged prices are already
            // in the default currency.
            options.Services = bookingItem.Services;
            options.BookingId = booking.BookingId;
            options.BookingItemId = bookingItem.BookingItemId;
            options.RevisionId = booking.RevisionId;

            return options;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<ICustomer>> SetCustomers(IBookingItem bookingItem)
        {
            // The result keeps one entry per guest, in guest order; a guest who matches a customer
            // already in the list yields that same customer again.
            IList<ICustomer> customers = new List<ICustomer>();
            var hasNewCustomers = false;
            var customerService = this.container.Resolve<ICustomersDatabaseService>();
            foreach (var guest in bookingItem.Guests)
            {
                // A guest with no IsAdult value is looked up as an adult.
                var customer = await customerService.GetCustomerByNameAndAge(guest.Name, guest.IsAdult ?? true, guest.Age);
                // If the database has no match, customers picked earlier in this call are checked,
                // so two identical unsaved guests share one new record instead of creating two.
                customer = customer ?? customers.Where(c => c.Name == guest.Name && c.Age == guest.Age && c.IsChild == !guest.IsAdult).FirstOrDefault();
                if (customer == null)
                {
                    customer = this.container.Resolve<ICustomer>();
                    // The new customer is added to the service before its fields are set, and it
                    // is not saved here.
                    customerService.AddItem(customer);
                    customer.Name = guest.Name;
                    customer.IsChild = !(guest.IsAdult ?? true);
                    customer.Age = guest.Age;
                    var customerNumber = this.container.Resolve<ICustomersDatabaseService>().GetNextCustomerNumber();
                    customer.Number = customerNumber;
                    hasNewCustomers = true;
                }

                customers.Add(customer);
            }

            // One save covers every customer created in the loop; when all guests matched existing
            // customers, nothing is saved.
            if (hasNewCustomers)
            {
                await customerService.SaveChangesAsync();
            }

            return customers;
        }

        /// <inheritdoc />
        public async Task<ICustomer> SetTitular(IClient client)
        {
            var customerService = this.container.Resolve<ICustomersDatabaseService>();
            // The titular is matched by name as an adult only; no age argument is passed.
            var titular = await customerService.GetCustomerByNameAndAge(client.Name, true);

            // With no match, a new customer is created and given the next number; a matched
            // customer keeps its number.
            if (titular == null)
            {
                titular = this.container.Resolve<ICustomer>();
                customerService.AddItem(titular);

                var customerNumber = this.container.Resolve<ICustomersDatabaseService>().GetNextCustomerNumber();
                titular.Number = customerNumber;
            }

            // Contact fields are overwritten from the client whether the customer was found or
            // created.
            titular.Name = client.Name;
            titular.Email = client.Email;
            titular.Phone = client.Phone;
            var nationality = await this.container.Resolve<ICountriesDatabaseService>().GetCountryNameByCode(client.Nationality);
            // Stores the country name when the code resolves to a country, otherwise the raw
            // Nationality code from the client.
            titular.Nationality = nationality != null ? nationality.Name : client.Nationality;

            // Saved on every call, for new and updated titulars alike.
            await customerService.SaveChangesAsync();
            return titular;
        }

        /// <inheritdoc/>
        public async Task<IRoom> SetRoom(IRoomExtendedType roomExtendedType, IBooking booking, ILocation location, IOperation operation = null, IList<IRoom> usedRooms = null)
        {
            IRoom contextRoom = null;
            // An explicit location takes precedence; without one, the booking's LocationMainId
            // picks it.
            var contextLocation = this.container.Resolve<ILocationsDatabaseService>().GetLocationById(location?.MainObjectId ?? booking.LocationMainId);
            var rooms = await this.container.Resolve<IRoomsDatabaseService>().GetAllRoomsByTypeAndLocation(roomExtendedType, contextLocation);

            foreach (var room in rooms)
            {
                // Each room is checked for the booking's check-in to check-out range, with the
                // given operation passed along to the check.
                if (await this.container.Resolve<IRoomsService>().IsRoomAvailableAsync(operation, room, booking.CheckinDate, booking.CheckoutDate) == RoomAvailabilityType.Available)
                {
                    // usedRooms lets a caller that assigns several items of one booking skip rooms
                    // it has already handed out, matched by MainObjectId.
                    if (usedRooms == null || !usedRooms.Any(r => r.MainObjectId == room.MainObjectId)) // Check if the room is already used in one reservation
                    {
                        contextRoom = room;
                        break;
                    }
                }
            }

            // Null when no room of that type and location is both free and unused.
            return contextRoom;
        }

        /// <inheritdoc/>
        public async Task<IRoom> SetRoom(IBookingItem bookingItem, IBooking booking, IEnumerable<IRoom> rooms, IOperation operation = null)
        {
            IRoom contextRoom = null;
            // Rooms are tried in the order given; the first available one is returned, and null
            // comes back when none is free.
            foreach (var room in rooms)
            {
                if (await this.container.Resolve<IRoomsService>().IsRoomAvailableAsync(operation, room, booking.CheckinDate, booking.CheckoutDate) == RoomAvailabilityType.Available)
                {
                    contextRoom = room;
                    break;
                }
            }

            return contextRoom;
        }

        /// <inheritdoc/>
        public async Task UpdateQuendooReservations()
        {
            var locations = await this.container.Resolve<ILocationsDatabaseService>().GetAllActiveByUserAsync();
            var service = this.container.Resolve<IQuendooReservationService>();
            var bookings = service.Bookings;
            // Only the user's active locations are scanned, and a booking is considered only under
            // the location whose MainObjectId equals its LocationMainId.
            foreach (var location in locations.Where(p => p.IsActive))
            {
                foreach (var booking in bookings.Where(p => p.LocationMainId == location.MainObjectId))
                {
                    var operations = await this.container.Resolve<IOperationsDatabaseService>().GetOperationsFromExternalSourceRevision(booking.BookingId);
                    // A non-null operations result for the booking id means the booking already
                    // has operations recorded, so it is removed from the service's bookings.
                    if (operations != null)
                    {
                        service.RemoveBooking(booking);
                    }
                }
            }
        }

        /// <inheritdoc/>
        public async Task<ICustomer> UpdateCustomerData(ICustomer customer, IClient client)
        {
            var customersDbService = this.container.Resolve<ICustomersDatabaseService>();
            // Edits the stored customer that matches the given one and then saves; name, phone and
            // email are replaced only where they differ from the client.
            var contextCustomer = await customersDbService.GetContextCustomerAsync(customer);

            if (contextCustomer.Name != client.Name)
            {
                contextCustomer.Name = client.Name;
            }

            if (contextCustomer.Phone != client.Phone)
            {
                contextCustomer.Phone = client.Phone;
            }

            if (contextCustomer.Email != client.Email)
            {
                contextCustomer.Email = client.Email;
            }

            await customersDbService.SaveChangesAsync();
            return contextCustomer;
        }

        /// <inheritdoc/>
        public async Task<ICustomer> UpdateCustomerData(ICustomer customer, IGuest client)
        {
            var customersDbService = this.container.Resolve<ICustomersDatabaseService>();
            var contextCustomer = await customersDbService.GetContextCustomerAsync(customer);

            if (contextCustomer.Name != client.Name)
            {
                contextCustomer.Name = client.Name;
            }

            // Age is updated only together with a change in the child flag; a guest with no
            // IsAdult value is stored as an adult.
            if (contextCustomer.IsChild != !client.IsAdult)
            {
                contextCustomer.IsChild = !(client.IsAdult ?? true);
                contextCustomer.Age = client.Age;
            }

            await customersDbService.SaveChangesAsync();
            return contextCustomer;
        }
    }
}
