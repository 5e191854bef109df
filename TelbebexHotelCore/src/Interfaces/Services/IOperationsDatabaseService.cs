using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telbebex.Core.Interfaces.DatabaseServices;
using Telbebex.Hotel.Core.Common;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Scheduler;
using Telbebex.Hotel.Core.Interfaces.Model;
using Telbebex.Framework.Core.Interfaces.Model;
using Telbebex.Hotel.Core.Interfaces.DataExchangeModels.Quendoo;

namespace Telbebex.Hotel.Core.Interfaces.Services
{
    /// <summary>
    /// Operations (reservations and stays) database service.
    /// </summary>
    public interface IOperationsDatabaseService : IDataModelService
    {
        Task<IOperation> GetOperationByNumber(string number);

        /// <summary>
        /// Gets the operations that take place on the date, the departure day counting until the
        /// checkout time.
        /// </summary>
        Task<IEnumerable<IOperation>> GetAllOperationsAsync(DateTime date, TimeSpan checkoutTime, CancellationToken cancellationToken);

        /// <summary>
        /// Loads the operation with its reservation data into this service's context and gives the
        /// reservation.
        /// </summary>
        Task<IReservation> GetReservationAsync(IOperation operation);

        /// <summary>
        /// Gets the copy of the operation held by this service's context.
        /// </summary>
        Task<IOperation> GetContextOperationAsync(IOperation operation);

        /// <summary>
        /// Gets the copy of the operation held by this service's context, with its accounts,
        /// charges and payments.
        /// </summary>
        Task<IOperation> GetContextOperationIncludingDocumentsAsync(IOperation operation, bool asNoTracking = false);

        Task<IOperationState> GetOperationStateAsync(OperationStateType operationState);

        /// <summary>
        /// Gets the copy of the customer held by this service's context.
        /// </summary>
        ICustomer GetAttachedCustomerToContext(ICustomer customer);

        /// <summary>
        /// Saves the changes of this service's context.
        /// </summary>
        Task SaveChangesResularAsync();

        /// <summary>
        /// Gets the operations that take place between the dates.
        /// </summary>
        Task<IEnumerable<IOperation>> GetAllOperationsAsync(DateTime fromDate, DateTime toDate, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the operations that take place between the dates, shaped for the mobile scheduler.
        /// </summary>
        Task<IEnumerable<ISchedulerDTO>> GetSchedulerOperationsAsync(DateTime fromDate, DateTime toDate, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the operation of the MainObjectId, or null.
        /// </summary>
        Task<IOperation> FindAsync(int operationId);

        /// <summary>
        /// Gets the operation of the MainObjectId as this service's context holds it, or null.
        /// </summary>
        IOperation GetContextOperation(int operationId);

        /// <summary>
        /// Tells whether the reservations of every room of the online booking have been made.
        /// </summary>
        bool CheckIfAllReservationHasBeenMade(int bookingId);

        /// <summary>
        /// Gets the operations made from the online booking, which its revision applies to.
        /// </summary>
        Task<IEnumerable<IOperation>> GetOperationsForRevision(int bookingId, string revisionId);

        /// <summary>
        /// Gets the operations made from the online booking, or null when none has been made.
        /// </summary>
        Task<IEnumerable<IOperation>> GetOperationsFromExternalSourceRevision(int bookingId);

        /// <summary>
        /// Gets the operations made from the online booking.
        /// </summary>
        Task<IEnumerable<IOperation>> GetOperationsListFromExternalSourceRevision(int bookingId);

        /// <summary>
        /// Gets the operation made from the online booking item, or null.
        /// </summary>
        Task<IOperation> GetOperationFromExternalSourceRevision(int bookingItemId);

        /// <summary>
        /// Gets the operations made from the online booking, which its new revision edits.
        /// </summary>
        Task<IEnumerable<IOperation>> GetEditedFromExternalSource(IBooking booking);

        /// <summary>
        /// Gets the operations made from the online booking, to be edited.
        /// </summary>
        Task<IEnumerable<IOperation>> GetOperationsForEdit(int bookingId);

        /// <summary>
        /// Applies the new revision of the online booking to the operations made from it.
        /// </summary>
        /// <returns>A notification for the user when the change has to be reviewed, or null when it was
        /// applied.</returns>
        Task<INotification> ReviseOperations(List<IOperation> operations, IBooking booking, OperationStateType status);

        /// <summary>
        /// Marks the operations as online reservations whose booking is no longer waiting.
        /// </summary>
        Task ChangeOperationStatusToOnlineReservation(List<IOperation> operations);

        /// <summary>
        /// Saves the changes of this service's context.
        /// </summary>
        /// <returns>The number of affected objects.</returns>
        int SaveChanges(bool acceptAllChangesOnSuccess);

        /// <summary>
        /// Publishes the saved operations, given the result of the save.
        /// </summary>
        Task SendOperationSavedEvent(IEnumerable<IOperation> operations, int saveResult);

        /// <summary>
        /// Gets the operations that block their rooms.
        /// </summary>
        Task<IEnumerable<IBlockingOperation>> GetBlockingOperationsAsync();

        /// <summary>
        /// Gets the operations under way on the date.
        /// </summary>
        IEnumerable<IOperation> GetAllActiveOperationsByDate(DateTime date);
    }
}
