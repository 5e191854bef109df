/*
 * Tests the operations, customers and payments database services, resolved from LocalProgram's
 * container over its in-memory data. AddOperation builds an operation whose dates are day offsets
 * from today. Its state row gets id 100 plus the state's enum value. A booking id adds a
 * Reservation with the operation's own id. Each test seeds its rows, saves them, then queries the
 * way the jobs do.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Core.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Unity;
using Xunit;

namespace Telbebex.Tests.Data
{
    /// <summary>
    /// The operations, customers and payments database services as the jobs call them, from the
    /// container the Bootstrapper builds over the in-memory data. Rows use ids from 100 on.
    /// </summary>
    [Collection("Local configuration")]
    public class OperationsDatabaseTests
    {
        /// <summary>
        /// Today is read once, when the class loads; every offset in AddOperation counts from it.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        private static async Task WithContainer(Func<IUnityContainer, IDataContext, Task> test)
        {
            using (var program = new LocalProgram())
            {
                await test(program.Container, program.Container.Resolve<IDataContext>());
            }
        }

        private static Operation AddOperation(IDataContext context, int id, int fromDay, int toDay, OperationStateType state, int? bookingId = null)
        {
            var operation = new Operation
            {
                OperationId = id,
                MainObjectId = id,
                Number = id.ToString(),
                FromDate = Today.AddDays(fromDay),
                ToDate = Today.AddDays(toDay),
                State = new Telbebex.Hotel.Core.Models.OperationState { OperationStateId = 100 + (int)state, Identifier = (int)state },
                OperationStateId = 100 + (int)state,
            };
            if (bookingId != null)
            {
                operation.Reservation = new Reservation { ReservationId = id, BookingId = bookingId };
                operation.ReservationId = id;
            }

            context.Set<Operation>().Add(operation);
            return operation;
        }

        [Fact]
        public Task OperationsOfAPeriodAsTheJobsAskForThem() => WithContainer(async (container, context) =>
        {
            // The stays are: 101 checked in, -2 to +1 days; 102 checked in, leaving today; 103
            // already checked out today; 104 deleted, -1 to +2; 105 confirmed, +3 to +5.
            Operation staying = AddOperation(context, 101, -2, 1, OperationStateType.CheckedIn);
            Operation leaving = AddOperation(context, 102, -3, 0, OperationStateType.CheckedIn);
            Operation left = AddOperation(context, 103, -3, 0, OperationStateType.CheckedOut);
            Operation cancelled = AddOperation(context, 104, -1, 2, OperationStateType.Deleted);
            Operation coming = AddOperation(context, 105, 3, 5, OperationStateType.ConfirmedReservation);
            context.SaveChanges();
            var operations = container.Resolve<IOperationsDatabaseService>();
            // Only ids above 100 are kept and sorted, so operations other than the test's own do
            // not change the arrays compared.
            Func<System.Collections.Generic.IEnumerable<IOperation>, int[]> ids = list => list.OfType<Operation>().Where(o => o.OperationId > 100).Select(o => o.OperationId).OrderBy(i => i).ToArray();

            // DigitalVision: the stays under way today, not cancelled or checked out.
            Assert.Equal(new[] { 101, 102 }, ids(operations.GetAllActiveOperationsByDate(DateTime.Now)));

            // FIAS resync: the departure day counts until the checkout time.
            var checkout = new TimeSpan(11, 0, 0);
            // At 10:00, before the 11:00 checkout, 102 and 103 still count on their departure day.
            // The deleted 104 and the checked-out 103 are included, so this query does not filter
            // by state.
            Assert.Equal(new[] { 101, 102, 103, 104 }, ids(await operations.GetAllOperationsAsync(Today.AddHours(10), checkout, CancellationToken.None)));
            // At 12:00, past checkout, the two stays leaving today drop out, leaving 101 and 104.
            Assert.Equal(new[] { 101, 104 }, ids(await operations.GetAllOperationsAsync(Today.AddHours(12), checkout, CancellationToken.None)));

            // Web API: every operation with a day between the dates, both included; the channel
            // managers ask up to DateTime.MaxValue.
            Assert.Equal(new[] { 101, 104, 105 }, ids(await operations.GetAllOperationsAsync(Today.AddDays(1), Today.AddDays(3), CancellationToken.None)));
            // From +2 on, 101 ends a day too early, while 104 ends on +2 and 105 starts at +3.
            // DateTime.MaxValue as the end date still gives a result.
            Assert.Equal(new[] { 104, 105 }, ids(await operations.GetAllOperationsAsync(Today.AddDays(2), DateTime.MaxValue, CancellationToken.None)));

            // The mobile scheduler's rows.
            var row = (await operations.GetSchedulerOperationsAsync(Today.AddDays(3), Today.AddDays(4), CancellationToken.None)).Single(r => r.OperationId == 105);
            // Each scheduler row carries its state as the enum value.
            Assert.Equal(OperationStateType.ConfirmedReservation, row.State);
        });

        [Fact]
        public Task ABookingCountsAsImportedOnlyOnceAnOperationIsMadeFromIt() => WithContainer(async (container, context) =>
        {
            var operations = container.Resolve<IOperationsDatabaseService>();
            AddOperation(context, 110, 0, 2, OperationStateType.CheckedIn);
            context.SaveChanges();

            // With no operation for the booking, the single-result query gives null, the list
            // query an empty list, and the check false.
            Assert.Null(await operations.GetOperationsFromExternalSourceRevision(5000));
            Assert.Empty(await operations.GetOperationsListFromExternalSourceRevision(5000));
            Assert.False(operations.CheckIfAllReservationHasBeenMade(5000));

            Operation imported = AddOperation(context, 111, 1, 3, OperationStateType.ConfirmedReservation, 5000);
            context.SaveChanges();

            // Once an operation with a reservation for booking 5000 is saved, the query returns
            // that same instance.
            Assert.Same(imported, (await operations.GetOperationsFromExternalSourceRevision(5000)).Single());
            Assert.True(operations.CheckIfAllReservationHasBeenMade(5000));
        });

        [Fact]
        public Task CustomerNumbersFollowTheLargestOneGivenSavedOrNot() => WithContainer((container, context) =>
        {
            context.Set<Customer>().Add(new Customer { CustomerId = 120, Number = "900012" });
            context.Set<Customer>().Add(new Customer { CustomerId = 121, Number = "900007" });
            context.SaveChanges();
            // The saved numbers are 900012 and 900007, so the next number follows the largest,
            // 900013, not the row count.
            var customers = container.Resolve<ICustomersDatabaseService>();

            // As the channel managers add guests: each is numbered before the one save.
            ICustomer first = container.Resolve<ICustomer>();
            customers.AddItem(first);
            first.Number = customers.GetNextCustomerNumber();
            ICustomer second = container.Resolve<ICustomer>();
            customers.AddItem(second);
            // This is a freshly resolved service, yet it still counts the first customer's number,
            // which is not saved yet, and so gives 900014.
            second.Number = container.Resolve<ICustomersDatabaseService>().GetNextCustomerNumber();

            Assert.Equal("900013", first.Number);
            Assert.Equal("900014", second.Number);
            return Task.CompletedTask;
        });

        [Fact]
        public Task APaymentMadeWithoutAStatusIsInForce() => WithContainer((container, context) =>
        {
            var denied = new Status { StatusId = 130, Identifier = (int)StatusCodeId.Denied };
            context.Set<Status>().Add(new Status { StatusId = 131, Identifier = (int)StatusCodeId.Current });
            context.Set<Status>().Add(denied);
            context.SaveChanges();
            // The payments service is created from the operations service rather than resolved
            // directly.
            var payments = container.Resolve<IOperationsDatabaseService>().CreateService<IOperationPaymentDatabaseService>();

            IOperationPayment payment = container.Resolve<IOperationPayment>();
            // This payment has no status, so AddPayment gives it the Current status and the
            // matching StatusId.
            payments.AddPayment(payment);
            IOperationPayment deniedPayment = container.Resolve<IOperationPayment>();
            deniedPayment.Status = denied;
            payments.AddPayment(deniedPayment);

            Assert.Equal((int)StatusCodeId.Current, payment.Status.Identifier);
            Assert.Equal(payment.Status.StatusId, ((OperationPayment)payment).StatusId);
            // A payment that already has a status keeps it.
            Assert.Same(denied, deniedPayment.Status);
            // AddPayment puts the payment into the set's Local view without saving it.
            Assert.Contains(payment, context.Set<OperationPayment>().Local);
            return Task.CompletedTask;
        });
    }
}
