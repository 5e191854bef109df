/*
 * Reads and changes hotel operations held in the data context. Period reads share
 * GetOperationsOfPeriod, an overlap test on whole days, and booking reads share
 * GetOperationsOfBooking, which matches the reservation's BookingId. An operation handed in from
 * outside is first mapped by GetContextEntity to the copy this context tracks, so state changes
 * land on tracked entities. ReviseOperations either applies and saves a channel change or returns
 * a notification instead. ChangeOperationStatusToOnlineReservation only sets states and leaves the
 * save to the caller, whose SaveChanges count then goes to SendOperationSavedEvent.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Common;
using Telbebex.Framework.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.DataContext;
using Telbebex.Hotel.Core.Events;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Scheduler;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.Services;
using Telbebex.Hotel.Core.Models;
using Telbebex.Prism.Events;
using Unity;

namespace Telbebex.Hotel.Core.DatabaseServices
{
    /// <summary>
    /// Operations (stays and reservations). The operations of an online booking are the ones
    /// whose reservation carries the booking's id.
    /// </summary>
    public class OperationsDatabaseService : DatabaseServiceBase, IOperationsDatabaseService
    {
        public OperationsDatabaseService(IUnityContainer container, IDataContext dataContext)
            : base(container, dataContext)
        {
        }

        private IDbSet<Operation> Operations
        {
            get { return this.Context.Set<Operation>(); }
        }

        public async Task<IOperation> GetOperationByNumber(string number)
        {
            return await this.Operations.FirstOrDefaultAsync(o => o.Number == number);
        }

        public async Task<IEnumerable<IOperation>> GetAllOperationsAsync(DateTime date, TimeSpan checkoutTime, CancellationToken cancellationToken)
        {
            // An operation leaving on a day is still there until the checkout time of that day.
            DateTime nextDay = date.Date.AddDays(1);
            // Example with a 12:00 checkout: at 10 Jan 14:00 this gives 11 Jan, so an operation
            // leaving on 10 Jan is no longer counted. At 10 Jan 11:00 it gives 10 Jan, so that
            // operation still is. nextDay keeps out arrivals after the date.
            DateTime firstDeparture = (date - checkoutTime).Date.AddDays(1);
            return await this.Operations.Where(o => o.FromDate < nextDay && o.ToDate >= firstDeparture).ToListAsync(cancellationToken);
        }

        public async Task<IReservation> GetReservationAsync(IOperation operation)
        {
            // The result is null when the operation is null or no context copy exists.
            IOperation contextOperation = await this.GetContextOperationAsync(operation);
            return contextOperation?.Reservation;
        }

        public Task<IOperation> GetContextOperationAsync(IOperation operation)
        {
            // This runs synchronously, and Find may query the database on the calling thread; the
            // task is already completed.
            return Task.FromResult<IOperation>(this.GetContextEntity(operation));
        }

        public async Task<IOperation> GetContextOperationIncludingDocumentsAsync(IOperation operation, bool asNoTracking = false)
        {
            var entity = (Operation)operation;
            // An unsaved operation is returned without loading anything, as there are no rows to
            // include.
            if (entity.OperationId == 0)
            {
                return entity;
            }

            // One query loads the accounts, their lines with prepayment and payments, and the
            // status of each, so later reads of these need no further queries.
            IQueryable<Operation> query = this.Operations
                .Include("Accounts.EntityStatus")
                .Include("Accounts.AccountDetails.EntityStatus")
                .Include("Accounts.AccountDetails.Prepayment")
                .Include("Accounts.AccountDetails.Payments.EntityStatus");
            if (asNoTracking)
            {
                // The loaded graph is then not tracked, so changes made to it are not saved by
                // this context.
                query = query.AsNoTracking();
            }

            // An operation added and not saved yet is only in the context.
            int operationId = entity.OperationId;
            return await query.FirstOrDefaultAsync(o => o.OperationId == operationId) ?? this.GetContextEntity(operation);
        }

        public async Task<IOperationState> GetOperationStateAsync(OperationStateType operationState)
        {
            // The enum value is compared with the stored Identifier, and the result is null when
            // the state has no row.
            int identifier = (int)operationState;
            return await this.Context.Set<Models.OperationState>().FirstOrDefaultAsync(s => s.Identifier == identifier);
        }

        public ICustomer GetAttachedCustomerToContext(ICustomer customer)
        {
            var entity = (Customer)customer;
            // A null or unsaved customer comes back unchanged; otherwise this gives the tracked
            // copy, or null when no customer has that id.
            return entity == null || entity.CustomerId == 0 ? entity : this.Context.Set<Customer>().Find(entity.CustomerId);
        }

        public Task SaveChangesResularAsync()
        {
            return this.SaveChangesAsync();
        }

        public async Task<IEnumerable<IOperation>> GetAllOperationsAsync(DateTime fromDate, DateTime toDate, CancellationToken cancellationToken)
        {
            return await this.GetOperationsOfPeriod(fromDate, toDate).ToListAsync(cancellationToken);
        }

        public async Task<IEnumerable<ISchedulerDTO>> GetSchedulerOperationsAsync(DateTime fromDate, DateTime toDate, CancellationToken cancellationToken)
        {
            // The operations are materialized first because CreateSchedulerDTO resolves objects
            // from the container, which cannot run inside a database query.
            List<Operation> operations = await this.GetOperationsOfPeriod(fromDate, toDate).ToListAsync(cancellationToken);
            return operations.Select(this.CreateSchedulerDTO).ToList();
        }

        public async Task<IOperation> FindAsync(int operationId)
        {
            // The match is on MainObjectId, not OperationId, and GetContextOperation below does
            // the same synchronously.
            return await this.Operations.FirstOrDefaultAsync(o => o.MainObjectId == operationId);
        }

        public IOperation GetContextOperation(int operationId)
        {
            return this.Operations.FirstOrDefault(o => o.MainObjectId == operationId);
        }

        /// <summary>
        /// The booking's items are not stored, so a booking with operations counts as made.
        /// </summary>
        public bool CheckIfAllReservationHasBeenMade(int bookingId)
        {
            // This translates to a single existence query, and any one operation of the booking is
            // enough.
            return this.Operations.Any(o => o.Reservation != null && o.Reservation.BookingId == bookingId);
        }

        /// <summary>
        /// The revision is not stored with the operations: every operation made from the booking is
        /// one that the revision applies to.
        /// </summary>
        public Task<IEnumerable<IOperation>> GetOperationsForRevision(int bookingId, string revisionId)
        {
            return this.GetOperationsOfBooking(bookingId);
        }

        public async Task<IEnumerable<IOperation>> GetOperationsFromExternalSourceRevision(int bookingId)
        {
            IEnumerable<IOperation> operations = await this.GetOperationsOfBooking(bookingId);
            // An empty result becomes null, so callers test for null rather than for an empty
            // list.
            return operations.Any() ? operations : null;
        }

        public Task<IEnumerable<IOperation>> GetOperationsListFromExternalSourceRevision(int bookingId)
        {
            return this.GetOperationsOfBooking(bookingId);
        }

        public async Task<IOperation> GetOperationFromExternalSourceRevision(int bookingItemId)
        {
            // The match is on the reservation's BookingItemId; with no ordering, the first match
            // is whichever the database returns.
            return await this.Operations.FirstOrDefaultAsync(o => o.Reservation != null && o.Reservation.BookingItemId == bookingItemId);
        }

        public Task<IEnumerable<IOperation>> GetEditedFromExternalSource(IBooking booking)
        {
            return this.GetOperationsOfBooking(booking.BookingId);
        }

        public Task<IEnumerable<IOperation>> GetOperationsForEdit(int bookingId)
        {
            return this.GetOperationsOfBooking(bookingId);
        }

        /// <summary>
        /// A cancellation of reservations not yet checked in, or a revision that keeps the dates and
        /// the number of rooms, is applied and saved; any other change is left to the staff.
        /// </summary>
        public async Task<INotification> ReviseOperations(List<IOperation> operations, IBooking booking, OperationStateType status)
        {
            bool applies;
            if (status == OperationStateType.Deleted)
            {
                // Rule for a cancellation: every operation has no state, a state numbered below
                // CheckedIn, or exactly Guaranteed. The test compares enum numbers, so it depends
                // on the order of OperationStateType. An empty list passes.
                applies = operations.All(o => o.State == null || o.State.Identifier < (int)OperationStateType.CheckedIn || o.State.Identifier == (int)OperationStateType.Guaranteed);
            }
            else
            {
                // Rule for any other revision: one operation per booked room, with unchanged
                // dates. Example: items of quantity 2 and 1 need exactly 3 operations, each
                // running from the booking's check-in date to its check-out date, with times
                // ignored.
                applies = operations.Count == booking.BookingItems.Where(i => i.Quantity != 0).Sum(i => i.Quantity)
                    && operations.All(o => o.FromDate.Date == booking.CheckinDate.Date && o.ToDate.Date == booking.CheckoutDate.Date);
            }

            if (!applies)
            {
                // Nothing is changed or saved on this path; the notification is filled from the
                // booking and returned for the staff.
                INotification notification = this.Container.Resolve<INotification>();
                notification.Title = booking.BookingPlatformName;
                notification.ReservationType = (int)booking.Type;
                notification.Description = booking.Client?.Name;
                // The / in the format is the current culture's date separator, so the text may
                // differ between machines.
                notification.AdditionalInfo = booking.CheckinDate.ToString("dd/MM/yyyy") + "   " + booking.CheckoutDate.ToString("dd/MM/yyyy");
                notification.Sender = booking.BookingPlatformName;
                notification.ImageCode = booking.BsOtaCode;
                notification.ForDate = DateTime.Now;
                notification.FromDate = DateTime.Now;
                notification.MessageId = booking.BookingId.ToString();
                return notification;
            }

            // The state is looked up before any change, so a missing cancelled state throws with
            // every operation left as it was. Other revisions need no state.
            IOperationState cancelled = status == OperationStateType.Deleted
                ? await this.GetOperationStateAsync(OperationStateType.Deleted) ?? throw new InvalidOperationException("The database has no state for cancelled operations.")
                : null;
            foreach (IOperation operation in operations)
            {
                // Changes go to the tracked copy, not to the instance passed in.
                IOperation contextOperation = this.GetContextEntity(operation);
                if (cancelled != null)
                {
                    this.SetState(contextOperation, cancelled);
                }

                if (contextOperation.Reservation != null)
                {
                    // Both cancellations and other revisions stamp the booking's last change on
                    // the reservation; this is the only change a non-cancelling revision makes.
                    contextOperation.Reservation.LastModifiedDate = booking.LastModifiedDate;
                }
            }

            await this.SaveChangesAsync();
            // Null tells the caller the revision was applied and saved.
            return null;
        }

        /// <summary>
        /// The operations become confirmed online reservations (the state the channels' reservations
        /// are made in); checked-in, checked-out and cancelled ones keep their state.
        /// </summary>
        public async Task ChangeOperationStatusToOnlineReservation(List<IOperation> operations)
        {
            // When this state has no row, the loop below changes nothing.
            IOperationState booked = await this.GetOperationStateAsync(OperationStateType.ConfirmedReservation);
            foreach (IOperation operation in operations.Select(this.GetContextEntity))
            {
                // Only an operation with no state or with NotConfirmed is moved; every other
                // state, not just those named above, is kept. Nothing is saved here.
                if (booked != null && (operation.State == null || operation.State.Identifier == (int)OperationStateType.NotConfirmed))
                {
                    this.SetState(operation, booked);
                }
            }
        }

        public int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            // Returns the count of rows written, the figure SendOperationSavedEvent expects as
            // saveResult.
            return this.Context.SaveChanges();
        }

        /// <summary>
        /// Publishes each operation with its item when the save wrote anything.
        /// </summary>
        public Task SendOperationSavedEvent(IEnumerable<IOperation> operations, int saveResult)
        {
            // A result of 0 means the save wrote nothing, and then no event is published.
            if (saveResult > 0)
            {
                OperationSavedEvent saved = this.Container.Resolve<IEventAggregator>().GetEvent<OperationSavedEvent>();
                foreach (IOperation operation in operations)
                {
                    // The payload pairs each operation with its OperationItem as it is at publish
                    // time.
                    saved.Publish(new Tuple<IOperation, IOperationItem>(operation, operation.OperationItem));
                }
            }

            return Task.CompletedTask;
        }

        public async Task<IEnumerable<IBlockingOperation>> GetBlockingOperationsAsync()
        {
            // OfType keeps only rows of the BlockingOperation type.
            return await this.Operations.OfType<BlockingOperation>().ToListAsync();
        }

        /// <summary>
        /// Gets the operations on the date that are neither cancelled nor checked out.
        /// </summary>
        public IEnumerable<IOperation> GetAllActiveOperationsByDate(DateTime date)
        {
            int cancelled = (int)OperationStateType.Deleted;
            int checkedOut = (int)OperationStateType.CheckedOut;
            // A period of one day gives the operations covering that date; operations with no
            // state are left out too.
            return this.GetOperationsOfPeriod(date, date)
                .Where(o => o.State != null && o.State.Identifier != cancelled && o.State.Identifier != checkedOut)
                .ToList();
        }

        /// <summary>
        /// Gets the operations with a day between the dates, both included.
        /// </summary>
        private IQueryable<Operation> GetOperationsOfPeriod(DateTime fromDate, DateTime toDate)
        {
            DateTime from = fromDate.Date;
            // Example: 10 Jan to 12 Jan gives to = 13 Jan, so an operation counts when it arrives
            // before 13 Jan and leaves on or after 10 Jan. Adding a day to the last date DateTime
            // holds would throw, so that case uses MaxValue.
            DateTime to = toDate.Date < DateTime.MaxValue.Date ? toDate.Date.AddDays(1) : DateTime.MaxValue;
            return this.Operations.Where(o => o.FromDate < to && o.ToDate >= from);
        }

        private async Task<IEnumerable<IOperation>> GetOperationsOfBooking(int bookingId)
        {
            return await this.Operations.Where(o => o.Reservation != null && o.Reservation.BookingId == bookingId).ToListAsync();
        }

        /// <summary>
        /// Gets the context's copy of the operation; one not saved yet is its own copy.
        /// </summary>
        private Operation GetContextEntity(IOperation operation)
        {
            var entity = (Operation)operation;
            // Find returns the tracked copy or loads it, and gives null when no row has that id.
            return entity == null || entity.OperationId == 0 ? entity : this.Operations.Find(entity.OperationId);
        }

        private void SetState(IOperation operation, IOperationState state)
        {
            var entity = (Operation)operation;
            entity.State = (Models.OperationState)state;
            // The navigation and the foreign key are both set so the two never disagree before the
            // save.
            entity.OperationStateId = ((Models.OperationState)state)?.OperationStateId;
        }

        /// <summary>
        /// Shapes the operation for the mobile scheduler: a blocking operation holds its room every
        /// night, any other operation the nights of its confirmed room lines.
        /// </summary>
        private ISchedulerDTO CreateSchedulerDTO(Operation operation)
        {
            var scheduler = this.Container.Resolve<ISchedulerDTO>();
            scheduler.Number = operation.Number;
            scheduler.OperationId = operation.MainObjectId;
            // A missing state becomes 0 in the enum.
            scheduler.State = (OperationStateType)(operation.State?.Identifier ?? 0);
            // The titular is the customer of the first current room account, or null when there is
            // none.
            scheduler.TitularName = operation.Accounts
                .FirstOrDefault(a => a.EntityStatus?.Identifier == (int)StatusCodeId.Current && a.OperationAccountType == OperationAccountType.Room)?.Customer?.Name;
            // Example: a blocking operation from 10 Jan to 13 Jan holds the nights of 10, 11 and
            // 12 Jan, and the day count drops any part day. Other operations take their current
            // reserve-item lines in date order.
            IEnumerable<Tuple<DateTime, IOperationItem>> nights = operation is BlockingOperation
                ? Enumerable.Range(0, (operation.ToDate - operation.FromDate).Days).Select(d => Tuple.Create(operation.FromDate.AddDays(d), (IOperationItem)operation.OperationItem))
                : operation.Accounts.SelectMany(a => a.AccountDetails)
                    .Where(d => d.EntityStatus?.Identifier == (int)StatusCodeId.Current && d.OperationItem?.ServiceAndItem?.Identifier == ServiceAndItemsType.ReserveItem)
                    .OrderBy(d => d.Date)
                    .Select(d => Tuple.Create(d.Date, (IOperationItem)d.OperationItem));
            scheduler.Nights = nights.Select(n =>
            {
                var night = this.Container.Resolve<INightInfo>();
                night.Date = n.Item1;
                // Only items that are rooms give a room id; others give null.
                night.RoomId = (n.Item2 as IRoom)?.MainObjectId;
                return night;
            }).ToList();
            return scheduler;
        }
    }
}
